/*
 * On/off toggle for the Twitch connection. Turning it on is refused, with a cancel sound, unless
 * TwitchManager reports an authenticated account. When accepted, it initializes TwitchManager the
 * first time, or otherwise marks the status widget connected at once. Turning it off only updates
 * the status widget and the sprite. The state is saved as 1 or 0 under TWITCH_ON through
 * SaveService, and loading it repeats the same initialize-or-mark-connected step.
 */
using UnityEngine;
using UnityEngine.UI;


public class TwitchConnection : MonoBehaviour
{
    [SerializeField] private Image toggleImage;
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;
    [SerializeField] [Mirror.ReadOnly]private bool isOn;
    [SerializeField] private Button toggleButton;
    [SerializeField] private TwitchConnectionStatus connectionStatus;
    
    public bool IsOn {  get { return isOn; } }
    private void OnEnable()
    {
        toggleButton.onClick.AddListener(ToggleTooltip);
    }

    private void OnDisable()
    {
        toggleButton.onClick.RemoveAllListeners();
    }
    
    public void ToggleTooltip()
    {
        // The flag flips first and is flipped back on refusal, so a refused attempt leaves isOn
        // false and the sprite unchanged.
        isOn = !isOn;

        if(isOn)
        {
            if (!TwitchIntegration.TwitchManager.IsAuthenticated)
            {
                AudioManager.instance.PlayButtonCancel();
                isOn = !isOn;
                return;
            }
            toggleImage.sprite = isOn ? onSprite : offSprite;
            
            if(!TwitchIntegration.TwitchManager.IsInitialized) 
                TwitchIntegration.TwitchManager.Initialize();
            else
                connectionStatus.SetTwitchConnected();

            return;
        }

        if(!isOn)
        {
            connectionStatus.SetTwitchDisconnected();
            toggleImage.sprite = isOn ? onSprite : offSprite;
        }
    }

    public void SaveTwitchConnectionSettings()
    {
       SaveService.Client.Save("TWITCH_ON", isOn ? 1 : 0);
    }

    public async void LoadTwitchConnectionSettings()
    {
        // The default "0" reads as off; any stored value of 1 or more means on.
        var savedValue = await SaveService.Client.Load<float>("TWITCH_ON", "0");
        isOn = savedValue >= 1f;

        toggleImage.sprite = isOn ? onSprite : offSprite;

        if (isOn)
        {
            if (!TwitchIntegration.TwitchManager.IsInitialized)
                TwitchIntegration.TwitchManager.Initialize();
            else
                connectionStatus.SetTwitchConnected();
        }
    }
}
