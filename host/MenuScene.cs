// The start: builds the main menu scene: the network object, audio, the menu and its screens, the lobby list, sign-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the main menu scene entirely in code. Scenes.Register hands Build to SceneManager as the
/// builder for the menu scene. The screen, button, settings, customisation and puppet helpers are
/// public so other builders can reuse them.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Build runs in this order: the network object and its loading canvas, the scene-wide objects,
    /// the menu screens, then the lobby list inside the find screen. Complete(scene) is called
    /// last, once every object exists.
    /// </summary>
    public static void Build(Scene scene)
    {
        var network = Obj("NetworkManager");
        var manager = network.Add<CustomNetworkManager>();
        // The network manager moves clients to the lobby scene once online and back to this menu
        // scene when offline.
        manager.onlineScene = Scenes.Lobby;
        manager.offlineScene = Scenes.Menu;
        manager.maxConnections = 9;
        manager.playerPrefab = Prefabs.Player;
        // Mirror only spawns prefabs on clients if they are registered, through playerPrefab or
        // this list. So the lobby UI, voice UI and game manager must stay here to be spawnable.
        manager.spawnPrefabs = new List<GameObject> { Prefabs.PlayerLobbyUI, Prefabs.VoicePlayerUI, Prefabs.GameManager };
        network.Add<SteamLobby>();
        // The loading canvas is made a child of the network object, starts hidden, and is handed
        // to the manager as "loadingCanvas".
        var loading = Obj("LoadingCanvas", network, typeof(Canvas), typeof(CanvasGroup));
        loading.GetComponent<Canvas>().enabled = false;
        manager.Set("loadingCanvas", loading.GetComponent<Canvas>());
        Obj("AudioManager", null, typeof(AudioManager), typeof(FMODEvent));

        // The tag lets Camera.main find this camera, which CameraManager.SetFPSCullingMask depends
        // on.
        Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        Obj("EventSystem", null, typeof(EventSystem), typeof(InputSystemUIInputModule));
        Obj("SteamAchievement", null, typeof(SteamAchievement));
        Obj("ClientAuthentification", null, typeof(ClientAuthentification));

        var menu = Add<MainMenu>("MainMenu");
        // Screen leaves only this canvas enabled, so the main screen is the one shown at start.
        var main = Screen("MainCanvas", menu);
        menu.Set("mainCanvas", main);
        // One Intergration object per EINTEGRATION value, named after the value and given that
        // value as "integration".
        foreach (Intergration.EINTEGRATION link in Enum.GetValues(typeof(Intergration.EINTEGRATION))) Add<Intergration>(link.ToString(), main).Set("integration", link);
        var find = Screen("FindCanvas", menu, typeof(FindLobby));
        find.GetComponent<FindLobby>().Set("_canvasGroup", find.GetComponent<CanvasGroup>());
        menu.Set("findCanvas", find);
        var rules = Screen("RulesCanvas", menu, typeof(HowToPlayPanel)).GetComponent<HowToPlayPanel>();
        // Three empty pages named "Page 1" to "Page 3", in that order, become the rules panel's
        // pages.
        rules.Set("panels", Enumerable.Range(1, 3).Select(i => Obj("Page " + i, rules)).ToList());
        rules.nextButton = Button("Next", rules, rules.Next).gameObject;
        rules.prevButton = Button("Previous", rules, rules.Previous).gameObject;
        // The quit button returns to the main menu through StartMenu with MENU_TYPE.MAIN. It
        // starts hidden.
        rules.quitButton = Button("Quit", rules, () => menu.StartMenu((int)MENU_TYPE.MAIN)).gameObject;
        rules.quitButton.SetActive(false);
        rules.Set("localsDropdown", Languages("RulesLanguage", rules));
        menu.Set("rulesCanvas", rules.GetComponent<Canvas>());
        menu.Set("settingsCanvas", SettingsScreen(Screen("SettingsCanvas", menu), false));
        menu.Set("customCanvas", CustomisationScreen(Screen("CustomCanvas", menu), false));
        menu.Set("customCardCanvas", Screen("CustomCardCanvas", menu));
        menu.Set("creditsCanvas", Screen("CreditsCanvas", menu, typeof(Credits)));

        // The lobby list lives under the find screen, so it is shown and hidden with that screen.
        var list = Add<LobbyListManager>("LobbyListManager", find.transform);
        list.lobbyDataItemPrefab = Prefabs.LobbyEntry;
        list.lobbyListContent = Obj("Content", list.gameObject);
        list.inputField = Add<TMP_InputField>("CodeField", list.gameObject);
        // The join button calls JoinWithID, which the list can use with the code typed into
        // CodeField.
        Button("JoinWithCode", list, list.JoinWithID);
        Complete(scene);
    }

    /// <summary>
    /// Every screen starts with its canvas disabled except the one named "MainCanvas". For example,
    /// "SettingsCanvas" is built disabled and "MainCanvas" enabled. Extra component types are
    /// passed on to the canvas builder.
    /// </summary>
    public static Canvas Screen(string name, Component parent, params Type[] components)
    {
        var canvas = Canvas<Canvas>(name, parent, components);
        canvas.enabled = name == "MainCanvas";
        return canvas;
    }

    /// <summary>
    /// Creates a Button under the parent and adds onClick as a listener, so the action runs on
    /// every click. The Button is returned for callers that need its GameObject.
    /// </summary>
    public static Button Button(string name, UnityEngine.Object parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Options are appended in the order given. An empty sequence, as for the microphone, gives a
    /// dropdown with no options.
    /// </summary>
    private static T Dropdown<T>(string name, Component parent, IEnumerable<string> options) where T : TMP_Dropdown
    {
        var dropdown = Add<T>(name, parent);
        dropdown.AddOptions(options.Select(o => new TMP_Dropdown.OptionData(o)).ToList());
        return dropdown;
    }

    /// <summary>
    /// One option per available locale, using LocaleName, in the locale list's order.
    /// </summary>
    private static TMP_Dropdown Languages(string name, Component parent) => Dropdown<TMP_Dropdown>(name, parent, LocalizationSettings.AvailableLocales.Locales.Select(l => l.LocaleName));

    // The settings screen, for the main menu and the lobby's pause menu (inGame).
    public static Canvas SettingsScreen(Canvas canvas, bool inGame)
    {
        // Set returns the component, so settings can be chained and kept in a local at the same
        // time.
        var settings = canvas.gameObject.Add<Settings>().Set("inGameSettings", inGame);
        settings.Set("localsDropdown", Languages("Language", canvas));
        var screen = Dropdown<TMP_Dropdown>("Screen", canvas, new[] { "Full screen", "Windowed" });
        // The picked index is dropped because SetFullScreen and SetGFXQuality take no argument.
        screen.onValueChanged.AddListener(_ => settings.SetFullScreen());
        // The options come from QualitySettings.names, so each option's index matches its quality
        // level.
        var gfx = Dropdown<TMP_Dropdown>("Quality", canvas, QualitySettings.names);
        gfx.onValueChanged.AddListener(_ => settings.SetGFXQuality());
        settings.Set("screenDropdown", screen).Set("gfxDropdown", gfx);
        settings.Set("voiceActivationDropdown", Dropdown<TMP_Dropdown>("VoiceActivation", canvas, new[] { "Push to talk", "Voice activation", "Open" }));
        // The microphone dropdown starts empty. The MicrophoneDropdownOptions added to it is given
        // the same dropdown as "_dropDown".
        var mic = Dropdown<CustomDropDown>("Microphone", canvas, new string[0]);
        settings.Set("microphoneDropdown", mic);
        mic.gameObject.Add<MicrophoneDropdownOptions>().Set("_dropDown", mic);
        // One slider per mixer VCA name. Each slider has its own VCAController, told its VCA name
        // and its slider.
        foreach (var vca in new[] { "Master", "Music", "SFX", "Voice" })
        {
            var slider = Add<Slider>(vca, canvas);
            slider.gameObject.Add<VCAController>().Set("vcaName", vca).Set("slider", slider);
        }
        var auth = Add<TwitchAuthMenu>("TwitchAuthMenu", canvas);
        auth.Set("_usernameField", Add<TMP_InputField>("Username", auth)).Set("_channelNameField", Add<TMP_InputField>("Channel", auth));
        // The Twitch sign-in menu starts inactive and is reachable through the settings'
        // "authMenu".
        auth.gameObject.SetActive(false);
        settings.Set("authMenu", auth);
        // Each call builds a new InputSystem_Actions, whose constructor creates a new asset. The
        // reset button therefore works on its own asset.
        Add<ResetAllBindings>("ResetBindings", canvas).Set("inputActions", new InputSystem_Actions().asset);
        return canvas;
    }

    // The customisation screen: a category per ECATEGORIE with 3 items each, shown on a preview puppet; the suits' colours are one holder per suit.
    public static Canvas CustomisationScreen(Canvas canvas, bool inGame)
    {
        var menu = canvas.gameObject.Add<CustomisationMenu>().Set("isGameCustom", inGame);
        var puppet = Puppet(canvas);
        var categories = new List<CustomisationCategorieUI>();
        // Only the first category built (Hats, while the list is empty) is marked first selected.
        // Only its Items object starts active, so exactly one category's items show at start.
        ItemUIHolder Category(string name, ECATEGORIE type, Transform part, Type holderType)
        {
            var category = Add<Button>(name, canvas).gameObject.Add<CustomisationCategorieUI>();
            category.firstSelectedCategorie = categories.Count == 0;
            var items = Obj("Items", category);
            items.SetActive(category.firstSelectedCategorie);
            category.Set("itemsHolder", items);
            categories.Add(category);
            return Holder(name, items, type, part, holderType);
        }
        Category("Hats", ECATEGORIE.HATS, puppet.hat.transform, typeof(ItemGoHolderUI));
        Category("Eyes", ECATEGORIE.EYES, puppet.eyeR.transform, typeof(ItemGoHolderUI));
        // The preview's eyes go in pairs: each left eye stands in the right eye item of its index, so one item shows both.
        for (int i = 0; i < 3; i++)
        {
            // The index is always 0 because each move takes the child out of EyesL, so the next
            // left eye becomes child 0. For example, the first pass moves "EyesL 0" under "EyesR
            // 0", and "EyesL 1" then becomes child 0.
            var left = puppet.eyeL.transform.GetChild(0);
            left.SetParent(puppet.eyeR.transform.GetChild(i));
            // Puppet creates every item inactive. The left eye is switched on so it shows whenever
            // its parent right-eye item is active.
            left.gameObject.SetActive(true);
        }
        Category("Accessories", ECATEGORIE.ACCESORIES, puppet.accessory.transform, typeof(ItemGoHolderUI));
        var suits = Category("Suits", ECATEGORIE.SUITS, puppet.suit.transform, typeof(ItemGoHolderUI));
        // suits.transform.parent is the Suits category's Items object, so the colour holders sit
        // beside the suit items and show with that category.
        var colors = Obj("Colors", suits.transform.parent);
        for (int i = 0; i < 3; i++)
        {
            // One shader holder per suit, each driving the renderer of suit item i, and each
            // hidden until its suit is selected.
            var color = Holder("Suit " + i + " colors", colors, ECATEGORIE.SUIT_COLOR, puppet.suit.transform.GetChild(i), typeof(ItemShaderHolderUI));
            color.gameObject.SetActive(false);
            var shown = new List<GameObject> { color.gameObject };
            // The third suit also shows the body renderer when selected.
            if (i == 2) shown.Add(puppet.body.gameObject);
            // Child i of the suits holder is the i-th ItemUI that Holder created, so suit i
            // activates colour holder i.
            suits.transform.GetChild(i).GetComponent<ItemUI>().Set("toActivateOnSelected", shown);
        }
        Category("Skin", ECATEGORIE.SKIN, puppet.head.transform, typeof(ItemShaderHolderUI));
        menu.Set("_categories", categories);
        return canvas;
    }

    private static ItemUIHolder Holder(string name, GameObject parent, ECATEGORIE type, Transform part, Type holderType)
    {
        // holderType must derive from ItemUIHolder, otherwise this cast throws.
        var holder = (ItemUIHolder)Obj(name, parent, holderType).GetComponent(holderType);
        holder.Set("categorie", type).Set("itemHolders", new List<Transform> { part });
        // Three items named after the holder plus " 0" to " 2", in order, matching the three items
        // Puppet creates per part.
        for (int i = 0; i < 3; i++) Obj(name + " " + i, holder, typeof(Button), typeof(ItemUI));
        return holder;
    }

    public class PuppetParts
    {
        public CustomisationCategorie hat, eyeR, eyeL, accessory, suit;
        public MeshRenderer head, body;
    }

    // The character's customisable parts, 3 hidden items each (the suits, head and body are renderers whose material takes "_Index"), for a preview or a player's PlayerCustomisation.
    public static PuppetParts Puppet(UnityEngine.Object parent, PlayerCustomisation custom = null)
    {
        var root = Obj("Puppet", parent);
        var none = Obj("No more items", root).transform;
        CustomisationCategorie Part(string name, bool rendered)
        {
            var part = Obj(name, root);
            // Suit items get a MeshRenderer; the other parts' items are empty objects. All of them
            // start inactive.
            for (int i = 0; i < 3; i++) Obj(name + " " + i, part, rendered ? new[] { typeof(MeshRenderer) } : new Type[0]).SetActive(false);
            // Both "t1" and "t2" are given the same "No more items" transform.
            return part.Add<CustomisationCategorie>().Set("t1", none).Set("t2", none);
        }
        var p = new PuppetParts { hat = Part("Hats", false), eyeR = Part("EyesR", false), eyeL = Part("EyesL", false), accessory = Part("Accessories", false), suit = Part("Suits", true), head = Add<MeshRenderer>("Head", root), body = Add<MeshRenderer>("Body", root) };
        // The judge robe becomes a fourth child of Suits, after its three items. The attorney robe
        // hangs from the root. Both start hidden.
        var robes = new[] { Obj("Judge robe", p.suit), Obj("Attorney robe", root) };
        Array.ForEach(robes, r => r.SetActive(false));
        // With no PlayerCustomisation given, nothing is wired and only the parts are returned, as
        // for the menu preview.
        custom?.Set("hat", p.hat).Set("eyeR", p.eyeR).Set("eyeL", p.eyeL).Set("accessory", p.accessory).Set("suit", p.suit).Set("head", p.head).Set("body", p.body)
            .Set("judgeClothingList", new List<GameObject> { robes[0] }).Set("attorneyClothingList", new List<GameObject> { robes[1] });
        return p;
    }
}

public static partial class Prefabs
{
    /// <summary>
    /// Prefabs built so far, by name, so each is made once per run until the engine loop resets.
    /// </summary>
    private static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    /// <summary>
    /// Clearing on reset makes the next access rebuild prefabs for the new run.
    /// </summary>
    static Prefabs() => EngineLoop.OnReset += built.Clear;

    private static GameObject Get(string name, Action<GameObject> build)
    {
        // A cached prefab is reused only if it still exists. Unity treats a destroyed object as
        // false here, so that case falls through and builds a new one.
        if (built.TryGetValue(name, out var prefab) && prefab) return prefab;
        prefab = Prefab(new GameObject(name));
        build(prefab);
        // The new prefab replaces any stale entry under the same name.
        return built[name] = prefab;
    }

    public static GameObject LobbyEntry => Get("LobbyDataEntry", go =>
    {
        var entry = go.Add<LobbyDataEntry>();
        entry.lobbyNameText = Add<TextMeshProUGUI>("Name", go);
        Localize(entry.lobbyNameText, "UI", "LOBBY_HOST");
        entry.playerLobbyCountText = Add<TextMeshProUGUI>("Count", go);
        // The join button calls the entry's JoinLobby when clicked.
        entry.joinButton = MenuScene.Button("Join", go, entry.JoinLobby);
    });
}
