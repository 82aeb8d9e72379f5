/*
 * Initializes Unity Services when the object starts and, unless a player is already signed in,
 * signs in using authMethod. The sign-in is either anonymous or a new username and password
 * account. The account uses a random five-character username, a random password, and a separate
 * random player name. Authentication and request failures are logged and not rethrown.
 */
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;
using UnityEngine;
using UnityEngine.Rendering;

public class ClientAuthentification : MonoBehaviour
{
    [SerializeField] private AUTH_METHOD authMethod;

    private async void Start()
    {
        try
        {
            await UnityServices.InitializeAsync();

            // Check if player is already signed in
            if (AuthenticationService.Instance.IsSignedIn) return;

            // SignIn is async void and is not awaited, so Start returns while sign-in is still
            // pending.
            SignIn(authMethod);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }


    private async void SignIn(AUTH_METHOD authMethod)
    {
        switch (authMethod)
        {
            case AUTH_METHOD.ANONYMOUS:
                await SignInAnonymouslyAsync();
                break;
            case AUTH_METHOD.USER:
                await SignUpWithUsernamePasswordAsync();
                break;

        }
    }
    async Task SignInAnonymouslyAsync()
    {
        try
        {
            await AuthenticationService.Instance.SignInAnonymouslyAsync();
            Debug.Log("Sign in anonymously succeeded!");
        }
        catch (AuthenticationException ex)
        {
            Debug.LogException(ex);
        }
        catch (RequestFailedException ex)
        {
            Debug.LogException(ex);
        }
    }

    async Task SignUpWithUsernamePasswordAsync()
    {
        try
        {
            // The username is a random five-character ID. The password is a fixed four-character
            // prefix followed by 18 random bytes in Base64, which is 24 characters, for 28
            // characters in all.
            await AuthenticationService.Instance.SignUpWithUsernamePasswordAsync(GetRandomMatchID(), "Pw#1" + System.Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(18)));
            // The display name is generated separately, so it normally differs from the username.
            var playerName = GetRandomMatchID();
            await AuthenticationService.Instance.UpdatePlayerNameAsync(playerName);
            Debug.Log("SignUp is successful.");
            Debug.Log("PlayerID: " + AuthenticationService.Instance.PlayerId);
        }
        catch (AuthenticationException ex)
        {
            Debug.LogException(ex);
        }
        catch (RequestFailedException ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Builds five characters, each drawn from 36 symbols with UnityEngine's Random.Range, whose
    /// integer maximum is exclusive. Values 0 to 25 become 'A' to 'Z', and 26 to 35 become the
    /// digits 0 to 9. For example, 2 gives "C" and 30 gives "4".
    /// </summary>
    public static string GetRandomMatchID()
    {
        string randomString = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            var symbolIndex = Random.Range(0, 36);
            if (symbolIndex < 26)
            {
                var c = (char)(symbolIndex + 65);
                randomString += c.ToString();
            }
            else
            {
                randomString += (symbolIndex - 26).ToString();
            }
        }

        return randomString;
    }
}
