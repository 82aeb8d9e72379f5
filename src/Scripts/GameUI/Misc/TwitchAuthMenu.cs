/*
 * Menu where the user enters a Twitch username and channel name and asks TwitchManager to
 * authenticate them; a status text reports the result. Button and field listeners are added in
 * OnEnable and removed in OnDisable, so showing the menu again through StartAuthMenu doesn't add
 * them twice. Each field shows a valid or not-valid sprite based only on whether it is empty.
 */
using TMPro;
using TwitchIntegration;
using UnityEngine;
using UnityEngine.UI;

public class TwitchAuthMenu : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField _usernameField;
    [SerializeField]
    private TMP_InputField _channelNameField;
    [SerializeField]
    private TextMeshProUGUI _statusText;

    [SerializeField] private Image validImageUsername;
    [SerializeField] private Image validImageChannelName;
    [SerializeField] private Sprite validSprite;
    [SerializeField] private Sprite notValidSprite;

    [SerializeField] private Button closeButton;

    /// <summary>
    /// Both messages are serialized, so values set in the inspector replace these defaults.
    /// </summary>
    [SerializeField]
    private string _authSuccess = "Successfully authenticated Twitch account!";

    [SerializeField][Multiline]
    private string _authRequired = "Not authenticated!";

    [SerializeField] private Button authButton;

    private void OnEnable()
    {
        closeButton.onClick.AddListener(CloseAuthMenu);
        authButton.onClick.AddListener(OnAuthenticateButtonClicked);

        _usernameField.onValueChanged.AddListener(OnUsernameFieldValueChange);
        _channelNameField.onValueChanged.AddListener(OnChannelFieldValueChange);
    }

    private void OnUsernameFieldValueChange(string username)
    {
        validImageUsername.sprite = !string.IsNullOrEmpty(username) ? validSprite : notValidSprite;
    }

    private void OnChannelFieldValueChange(string channelName)
    {
        validImageChannelName.sprite = !string.IsNullOrEmpty(channelName) ? validSprite : notValidSprite;
    }

    private void OnDisable()
    {
        closeButton.onClick.RemoveAllListeners();
        authButton.onClick.RemoveAllListeners();
        _usernameField.onValueChanged.RemoveAllListeners();
        _channelNameField.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// The status text is set when TwitchManager invokes the callback. The fields are sent as they
    /// are, even if empty, because nothing blocks the button on them.
    /// </summary>
    public void OnAuthenticateButtonClicked()
    {
        TwitchManager.Authenticate(_usernameField.text, _channelNameField.text, (bool isAuthenticated) =>
        {
            _statusText.text = isAuthenticated ? _authSuccess : _authRequired;
        });
    }

    /// <summary>
    /// Deactivating the object runs OnDisable, which removes the listeners added in OnEnable.
    /// </summary>
    private void CloseAuthMenu()
    {
        gameObject.SetActive(false);
    }

    public void StartAuthMenu()
    {
        gameObject.SetActive(true);
    }
}
