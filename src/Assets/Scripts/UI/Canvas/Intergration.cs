/*
 * Opens one of three fixed external pages in the system browser, chosen by the serialized
 * integration value. A UI button is expected to call OpenUrl.
 */
using UnityEngine;

public class Intergration : MonoBehaviour
{
    [SerializeField] EINTEGRATION integration;

    public enum EINTEGRATION
    {
        DISCORD,
        STEAM,
        X,
    }

    public void OpenUrl()
    {
        string url = string.Empty;

        switch (integration)
        {
            case EINTEGRATION.DISCORD:
                url = "https://chat.community.example/invite";
                break;
            case EINTEGRATION.STEAM:
                url = "https://store.community.example/app/game";
                break;
            case EINTEGRATION.X:
                url = "https://social.community.example/game";
                break;
            default:
                break;
        }

        // A value outside the three cases leaves url empty, and the empty string is still passed
        // to OpenURL.
        Application.OpenURL(url);
    }
}
