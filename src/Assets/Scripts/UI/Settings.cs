/*
 * Runs the settings screen. Opening loads stored values into the dropdowns and sliders, and
 * closing fades out and saves them all. The in-game copy then also applies sensitivity and voice
 * settings to live objects. Language, screen mode, graphics quality and tooltips take effect at
 * once through their handlers, and the menu copy also applies the saved locale on Awake. Values
 * are stored as floats under string keys through SaveService, and dropdown indexes are cast back
 * to int on load.
 */
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class Settings : MonoBehaviour, ICanvas
{
    [Header("Utility")] 
    [SerializeField] private List<GameObject> toDisable;
    [SerializeField] private bool inGameSettings;

    [Header("Locals Settings")] 
    [SerializeField] private TMP_Dropdown localsDropdown;
    
    [Header("GFX Settings")] 
    [SerializeField] private TMP_Dropdown screenDropdown;
    [SerializeField] private TMP_Dropdown gfxDropdown;
    
    [Header("Comms Settings")]
    [SerializeField] private TMP_Dropdown microphoneDropdown;
    [SerializeField] private TMP_Dropdown voiceActivationDropdown;
    [SerializeField] private Slider micVolumeSlider;
    
    
    [Header("Game Settings")]
    [SerializeField] private Slider sensitivitySlider;

    [SerializeField] private Sprite offSprite;
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Image toolTipToggleImg;

    [Header("Twitch Settings")]
    [SerializeField] private Button authMenuButton;
    [SerializeField] private TwitchAuthMenu authMenu;
    [SerializeField] private TwitchConnection twitchConnection;
    
    private CanvasGroup _canvasGroup;
    private Canvas _canvas;

    
    /// <summary>
    /// Tooltip flag, saved under TIPS as 1 or 0. It stays true until LoadSettings reads a stored
    /// value.
    /// </summary>
    private bool isOn = true;
    
    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        _canvasGroup = GetComponent<CanvasGroup>();

        if (!inGameSettings)
            InitLocals();
    }

    private void Start()
    {
        twitchConnection.LoadTwitchConnectionSettings();
    }

    private void OnEnable()
    {
        // The lambda ignores the index it is passed and reads localsDropdown.value instead.
        // RemoveAllListeners in OnDisable clears it, so enabling again does not add a second
        // listener.
        localsDropdown.onValueChanged.AddListener(a => LocalDropdownValueChanged(localsDropdown));
        authMenuButton.onClick.AddListener(StartAuthMenu);
    }

    private void OnDisable()
    {
        localsDropdown.onValueChanged.RemoveAllListeners();
        authMenuButton.onClick.RemoveAllListeners();
    }
    
    private void LocalDropdownValueChanged(TMP_Dropdown change)
    {
        SetNewLocale(change.value);
    }

    
    #region Interface Methods

    public void EnableCanvas()
    {
        _canvas.enabled = true;
        _canvasGroup.DOFade(1, 0.2f);

        toDisable.ForEach(x => x.SetActive(true));
        LoadSettings();
    }

    public void DisableCanvas()
    {
        // Closing a screen that is already hidden does nothing, so no save happens.
        if (!_canvas.enabled) return;
        
        _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            toDisable.ForEach(x =>
            {
                x.GetComponentInChildren<CustomDropDown>().CanvasDisabled();
                x.SetActive(false);
            });
            _canvas.enabled = false;
        });

        // Saving runs right away, before the fade finishes, and reads the widgets' current values.
        SaveSettings();
    }

    private void StartAuthMenu()
    {
        authMenu.StartAuthMenu();
    }

    #endregion


    #region Main Settings Functions

    public void SetFullScreen()
    {
        // The dropdown index is cast to SCREEN_TYPE, and indexes matching neither case change
        // nothing. Full screen also sets the resolution to the monitor's current one in
        // FullScreenWindow mode.
        switch ((SCREEN_TYPE)screenDropdown.value)
        {
            case SCREEN_TYPE.WINDOWED:
                Screen.fullScreen = false;
                break;
            case SCREEN_TYPE.FULL_SCREEN:
                Screen.fullScreen = true;
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.FullScreenWindow);
                break;
        }
    }

    public void SetGFXQuality()
    {
        QualitySettings.SetQualityLevel(gfxDropdown.value);
    }

    public void ToggleTooltip()
    {
        isOn = !isOn;

        toolTipToggleImg.sprite = isOn ? onSprite : offSprite;
        // Only the in-game copy forwards the flag to GameUI, and only when GameUI.instance exists.
        if (inGameSettings && GameUI.instance != null)
            GameUI.instance.EnableTooltips(isOn);
    }

    public void SetNewLocale(int v)
    {
        // The dropdown index is used directly as a position in AvailableLocales.Locales, so the
        // dropdown order must match that list.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[v];
    }

    private async void InitLocals()
    {
        // Because this is async void, the locale is applied once the load completes, not before
        // Awake returns.
        var value = await LoadLocal();
        SetNewLocale((int) value);
    }

    #region SAVES

    public async System.Threading.Tasks.Task<float> LoadLocal()
    {
        return await LoadValue("LOCAL", "0");
    }

    public void SaveSetting(string key, float value)
    {
        SaveService.Client.Save(key, value);
    }

    public async System.Threading.Tasks.Task<float> LoadValue(string key, string defaultValue)
    {
        return await SaveService.Client.Load<float>(key, defaultValue);
    }
    
    public async System.Threading.Tasks.Task<float> LoadValue(string key)
    {
        return await SaveService.Client.Load<float>(key);
    }
    
    private void SaveSettings()
    {
        SaveSetting("LOCAL", localsDropdown.value);
        SaveSetting("SCREEN", screenDropdown.value);
        SaveSetting("GFX_QUALITY", gfxDropdown.value);

        SaveSetting("SENSITIVITY", sensitivitySlider.value);
        
        AudioManager.instance.SaveAudioSettings();
        
        SaveSetting("ACTIVATION_MODE", voiceActivationDropdown.value);
        SaveSetting("MIC", microphoneDropdown.value);
        SaveSetting("MIC_VOLUME", micVolumeSlider.value);
        
        SaveSetting("TIPS", isOn ? 1 : 0);
        
        twitchConnection.SaveTwitchConnectionSettings();

        // The menu copy stops here. The rest pushes the values into live game objects.
        if (!inGameSettings) return;

        if (Player.LocalPlayer.CustomPlayerCameraFPS && inGameSettings)
        {
            Player.LocalPlayer.CustomPlayerCameraFPS.SetSensitivity(sensitivitySlider.value);
        }

        if (VoiceManager.instance)
        {
            VoiceManager.instance.SetMicrophoneName(microphoneDropdown.value);
            VoiceManager.instance.AdjusteMicVolume(micVolumeSlider.value);
            VoiceManager.instance.ChangeVoiceActivationMode(voiceActivationDropdown.value);
        }
    }

    public async void LoadSettings()
    {
        float local = await LoadLocal();
        // Setting a dropdown's value raises onValueChanged when the value differs, so loading the
        // locale also applies it through LocalDropdownValueChanged.
        localsDropdown.value = (int) local;
        
        float screen = await LoadValue("SCREEN", "0");
        float gfx = await LoadValue("GFX_QUALITY", "0");
        float sensitivity = await LoadValue("SENSITIVITY", "0.5");
        
        screenDropdown.value = (int) screen;
        gfxDropdown.value = (int) gfx;
        sensitivitySlider.value = sensitivity;

        AudioManager.instance.SetSliderToVCA();

        // The microphone options are rebuilt before MIC is applied, so the saved index points into
        // the current list.
        GetComponentInChildren<MicrophoneDropdownOptions>().SetMicDropdownOptions();
        
        float microphoneOption = await LoadValue("MIC", "0");
        microphoneDropdown.value = (int) microphoneOption;
        
        float voiceActivation = await LoadValue("ACTIVATION_MODE", "1");
        voiceActivationDropdown.value = (int) voiceActivation;

        float micVolume = await LoadValue("MIC_VOLUME", "0.8");
        micVolumeSlider.value = micVolume;
        
        float tooltip = await LoadValue("TIPS", "1");
        // Any stored TIPS value of 1 or more means tooltips are on. The sprite is updated here,
        // but GameUI is not told.
        isOn = tooltip >= 1;
        toolTipToggleImg.sprite = isOn ? onSprite : offSprite;
    }

    #endregion
    
    #endregion
}
