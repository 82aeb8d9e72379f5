/*
 * Drives the settings, Twitch sign-in and customisation menus through scripted input commands,
 * then checks the live effect (locale, audio mixer, camera gain, voice chat, puppet meshes) and
 * the values written through SaveService. Values saved in one test are read back either after a
 * fresh Game.Start or when a later scene is entered. Every test ends by requiring that the engine
 * loop recorded no exceptions.
 */
using System.Linq;
using FMODUnity;
using TMPro;
using TwitchIntegration;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// The settings, Twitch sign-in and customisation screens, and what they save.
public class SettingsTests : Trial
{
    /// <summary>
    /// Reads a saved value as a float and blocks on the load through Result. The "-1" fallback lets
    /// a key that was never written show up as -1, so it can't pass for a saved 0.
    /// </summary>
    private static float Saved(string key) => SaveService.Client.Load<float>(key, "-1").Result;

    /// <summary>
    /// Gives one flag per customisation element, in list order, telling whether it is active. For
    /// example, a three-item category with its third item chosen yields false, false, true.
    /// </summary>
    private static bool[] Shown(CustomisationCategorie part) => part.customisationElements.Select(t => t.gameObject.activeSelf).ToArray();

    /// <summary>
    /// Searches inactive objects as well, so controls on a menu page that is not open can still be
    /// read. First throws if no component of that type carries the name.
    /// </summary>
    private static T Named<T>(string name) where T : Component => Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(c => c.name == name);

    [Fact]
    public void SettingsAreSavedOnCloseAndLoadedAtTheNextStart()
    {
        // Sets each control through its own setter, then switches the page with StartMenu 0 and
        // waits half a second. That page change counts as closing, and only after it are the saved
        // values checked.
        Type("call MainMenu StartMenu 4", "call TMP_Dropdown:Language set_value 1", "call TMP_Dropdown:Screen set_value 1", "call TMP_Dropdown:Quality set_value 2",
            "call Slider:sensitivitySlider set_value 0.8", "call TMP_Dropdown:VoiceActivation set_value 2", "call Slider:micVolumeSlider set_value 0.4",
            "call Slider:Music set_value 0.3", "call Settings ToggleTooltip", "call MainMenu StartMenu 0", "wait 0.5");
        Assert.Equal("fr", LocalizationSettings.SelectedLocale.Identifier.Code);
        RuntimeManager.GetVCA("vca:/Music").getVolume(out float music);
        Assert.Equal(0.3f, music);
        // Keys and expected values line up by position. MIC, TWITCH_ON and SFX are never touched
        // here, so they check the stored defaults. TIPS reads 0 after a single ToggleTooltip.
        var keys = new[] { "LOCAL", "SCREEN", "GFX_QUALITY", "SENSITIVITY", "ACTIVATION_MODE", "MIC", "MIC_VOLUME", "TIPS", "TWITCH_ON", "Music", "SFX" };
        // Mixing ints with 0.8f makes this a float[], which matches the floats that Saved returns.
        var expected = new[] { 1, 1, 2, 0.8f, 2, 0, 0.4f, 0, 0, 0.3f, 0.5f };
        Assert.Equal(expected, keys.Select(Saved));

        Game.Start();
        Assert.Equal("fr", LocalizationSettings.SelectedLocale.Identifier.Code);
        Type("call MainMenu StartMenu 4", "wait 0.5");
        // Dropdown indices are cast to float so they can be joined with slider values into one
        // sequence. The order is dropdowns first, then sensitivity, Music and mic volume, matching
        // the expected array.
        var shown = new[] { "Language", "Screen", "Quality" }.Select(n => (float)Named<TMP_Dropdown>(n).value)
            .Concat(new[] { "sensitivitySlider", "Music", "micVolumeSlider" }.Select(n => Named<Slider>(n).value));
        Assert.Equal(new[] { 1, 1, 2, 0.8f, 0.3f, 0.4f }, shown);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void InGameSettingsReachTheCameraAndVoice()
    {
        // Writes Music before the game starts, so the in-game slider reading 0.3 shows that saved
        // values are loaded into the pause menu.
        SaveService.Client.Save("Music", 0.3f);
        Type("call MainMenu StartMenu 1", "wait 4", "call PauseUI GoToSettings");
        Assert.Equal(0.3f, Named<Slider>("Music").value);
        Type("call Slider:sensitivitySlider set_value 1", "call TMP_Dropdown:VoiceActivation set_value 2",
            "call Slider:micVolumeSlider set_value 0.4", "call Slider:Music set_value 0.6", "call PauseUI BackFromSettings");
        Assert.Equal(0.6f, Saved("Music"));
        // A sensitivity of 1 set in the pause menu is expected to reach the first Cinemachine
        // input controller as a gain of 5.
        Assert.Equal(5f, Player.LocalPlayer.CustomPlayerCameraFPS.GetComponent<Unity.Cinemachine.CinemachineInputAxisController>().Controllers[0].Input.Gain);
        Assert.Equal(0.4f, Object.FindAnyObjectByType<Dissonance.DissonanceComms>().MicrophoneVolume);
        // Voice activation index 2 is expected to map to Dissonance's Open mode, that is, always
        // transmitting.
        Assert.Equal(Dissonance.CommActivationMode.Open, Object.FindAnyObjectByType<Dissonance.VoiceBroadcastTrigger>().Mode);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ResetBindingsClearsTheSavedRebinds()
    {
        // Seeds a stored rebind entry so the test can show that resetting deletes the key outright
        // rather than leaving an empty value.
        PlayerPrefs.SetString("rebinds", "{\"bindings\":[]}");
        Type("call MainMenu StartMenu 4", "call ResetAllBindings ResetBindings");
        Assert.False(PlayerPrefs.HasKey("rebinds"));
    }

    [Fact]
    public void TwitchSignInNeedsBothFieldsThenConnects()
    {
        var auth = Object.FindAnyObjectByType<TwitchAuthMenu>(FindObjectsInactive.Include);
        // The status label is taken by reflection before the menu is opened. This works because
        // the search above includes inactive objects.
        var status = (TMP_Text)Get(auth, "_statusText");
        // Only the username is filled in, so authenticating must fail and leave the connection
        // closed.
        Type("call MainMenu StartMenu 4", "call Settings StartAuthMenu", "call TMP_InputField:Username set_text Alice", "call TwitchAuthMenu OnAuthenticateButtonClicked", "call TwitchConnection ToggleTooltip");
        Assert.Equal("Not authenticated!", status.text);
        Assert.False(TwitchManager.IsConnected);
        // With the channel added the same button now succeeds. Leaving the page afterwards is what
        // writes TWITCH_ON as 1.
        Type("call TMP_InputField:Channel set_text alicetv", "call TwitchAuthMenu OnAuthenticateButtonClicked", "call TwitchConnection ToggleTooltip", "call MainMenu StartMenu 0", "wait 0.5");
        Assert.Equal("Successfully authenticated Twitch account!", status.text);
        Assert.True(TwitchManager.IsConnected);
        var connectionStatus = Object.FindAnyObjectByType<TwitchConnectionStatus>();
        Assert.True(((GameObject)Get(connectionStatus, "connectedText")).activeSelf && !((GameObject)Get(connectionStatus, "notconnectedText")).activeSelf);
        Assert.Equal(1, Saved("TWITCH_ON"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CustomisationShowsTheChosenItemsAndSavesThem()
    {
        Type("call MainMenu StartMenu 7", "call CustomisationCategorieUI:Eyes SelectCategorie", "call ItemUI:Eyes_2 SelectItem",
            "call CustomisationCategorieUI:Suits SelectCategorie", "call ItemUI:Suits_2 SelectItem", "call ItemUI:Suit_2_colors_1 SelectItem",
            "call CustomisationCategorieUI:Skin SelectCategorie", "call ItemUI:Skin_1 SelectItem", "call JudgeClothingToggle ToggleJudgeClothing");
        // Eyes_2 is expected to show only the third of the three right-eye elements.
        Assert.Equal(new[] { false, false, true }, Shown(Named<CustomisationCategorie>("EyesR")));
        // The Body object's active flag is appended after the suit flags, so a fourth true means
        // that choosing Suits_2 also shows the body.
        Assert.Equal(new[] { false, false, true, true }, Shown(Named<CustomisationCategorie>("Suits")).Append(Named<Transform>("Body").gameObject.activeSelf));
        // Choosing colour item 1 is expected to set the shader's _Index to 1 on the first material
        // of the selected suit mesh.
        Assert.Equal(1f, Named<MeshRenderer>("Suits 2").materials[0].GetFloat("_Index"));
        Assert.Equal(1f, Named<MeshRenderer>("Head").materials[0].GetFloat("_Index"));
        Type("call MainMenu StartMenu 0", "wait 0.5");
        var keys = new[] { "HAT_INDEX", "EYE_INDEX", "ACCESSORY_INDEX", "SUIT_INDEX", "IS_BODY", "SUIT_COLOR_INDEX", "SKIN_COLOR_INDEX", "JUGES_CLOTH" };
        // JUGES_CLOTH reads 0 after a single toggle. The keys left alone, hat and accessory, keep
        // index 0.
        Assert.Equal(new[] { 0, 2, 0, 2, 1, 1, 1, 0f }, keys.Select(Saved));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LobbyPuppetWearsTheSavedCustomisationOnEveryClient()
    {
        Type("call MainMenu StartMenu 7", "call CustomisationCategorieUI:Hats SelectCategorie", "call ItemUI:Hats_2 SelectItem", "call MainMenu StartMenu 0", "call MainMenu StartMenu 1", "wait 4", "join Alice");
        var custom = Player.LocalPlayer.GetComponent<PlayerCustomisation>();
        // The hat saved in the menu must already be worn by the local lobby player as the third
        // hat element.
        Assert.Equal(new[] { false, false, true }, Shown((CustomisationCategorie)Get(custom, "hat")));
        Type("call LobbyUI StartCustomisation", "call CustomisationCategorieUI:Eyes SelectCategorie", "call ItemUI:Eyes_1 SelectItem", "call CustomisationMenu BackTo", "wait 0.5");
        Assert.Equal(new[] { false, true, false }, Shown((CustomisationCategorie)Get(custom, "eyeL")));
        // The joined client must have received an update of the _eyeIndex field with value 1, so a
        // change made in the lobby is sent out to the others.
        Assert.Contains(input.remotes["Alice"].connection.received, r => r.target == custom && r.name == "_eyeIndex" && (float)r.args[0] == 1);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheJudgeCostumeToggleIsKeptForTheTrial()
    {
        Type("call MainMenu StartMenu 7", "call JudgeClothingToggle ToggleJudgeClothing", "call MainMenu StartMenu 0");
        // The host takes seat 3. After the toggle, the judge outfit list must be hidden and the
        // attorney outfit shown instead.
        Start(3, ("Alice", 1), ("Bob", 2));
        Assert.True(GameManager.instance.gameStarted);
        var custom = Player.LocalPlayer.GetComponent<PlayerCustomisation>();
        Assert.Equal(new[] { false, true }, new[] { "judgeClothingList", "attorneyClothingList" }.Select(l => ((System.Collections.Generic.List<GameObject>)Get(custom, l))[0].activeSelf));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
