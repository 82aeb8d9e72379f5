// The start: builds the main menu scene: the network object, audio, the menu and its screens, the lobby list, sign-in.
using System.Collections.Generic;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneKit;

public static class MenuScene
{
    public static void Build(Scene scene)
    {
        var network = Obj("NetworkManager");
        var manager = network.Add<CustomNetworkManager>();
        manager.onlineScene = Scenes.Lobby;
        manager.offlineScene = Scenes.Menu;
        manager.maxConnections = 9;
        manager.playerPrefab = Prefabs.Player;
        manager.spawnPrefabs = new List<GameObject> { Prefabs.PlayerLobbyUI, Prefabs.VoicePlayerUI, Prefabs.GameManager };
        network.Add<SteamLobby>();
        var loading = Obj("LoadingCanvas", network, typeof(Canvas), typeof(CanvasGroup));
        loading.GetComponent<Canvas>().enabled = false;
        manager.Set("loadingCanvas", loading.GetComponent<Canvas>());
        var audio = Obj("AudioManager", network, typeof(AudioManager), typeof(FMODEvent));

        Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        Obj("EventSystem", null, typeof(EventSystem), typeof(InputSystemUIInputModule));
        Obj("SteamAchievement", null, typeof(SteamAchievement));
        Obj("ClientAuthentification", null, typeof(ClientAuthentification));

        var menu = Add<MainMenu>("MainMenu");
        menu.Set("mainCanvas", Screen("MainCanvas", menu));
        var find = Screen("FindCanvas", menu, typeof(FindLobby));
        find.GetComponent<FindLobby>().Set("_canvasGroup", Obj("Group", find.gameObject, typeof(CanvasGroup)).GetComponent<CanvasGroup>());
        menu.Set("findCanvas", find);
        menu.Set("rulesCanvas", Screen("RulesCanvas", menu, typeof(HowToPlayPanel)));
        menu.Set("settingsCanvas", Screen("SettingsCanvas", menu, typeof(Settings)));
        menu.Set("customCanvas", Screen("CustomCanvas", menu, typeof(CustomisationMenu)));
        menu.Set("customCardCanvas", Screen("CustomCardCanvas", menu));
        menu.Set("creditsCanvas", Screen("CreditsCanvas", menu, typeof(Credits)));

        var list = Add<LobbyListManager>("LobbyListManager", find.transform);
        list.lobbyDataItemPrefab = Prefabs.LobbyEntry;
        list.lobbyListContent = Obj("Content", list.gameObject);
        list.inputField = Add<TMP_InputField>("CodeField", list.gameObject);
        Complete(scene);
    }

    private static Canvas Screen(string name, Component parent, params System.Type[] components)
    {
        var canvas = Add<Canvas>(name, parent.transform);
        foreach (var type in components) canvas.gameObject.AddComponent(type);
        canvas.enabled = name == "MainCanvas";
        return canvas;
    }
}

public static partial class Prefabs
{
    private static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    static Prefabs() => EngineLoop.OnReset += built.Clear;

    private static GameObject Get(string name, System.Action<GameObject> build)
    {
        if (built.TryGetValue(name, out var prefab) && prefab) return prefab;
        prefab = Prefab(new GameObject(name));
        build(prefab);
        return built[name] = prefab;
    }

    public static GameObject LobbyEntry => Get("LobbyDataEntry", go =>
    {
        var entry = go.Add<LobbyDataEntry>();
        entry.lobbyNameText = Add<TextMeshProUGUI>("Name", go);
        Localize(entry.lobbyNameText, "UI", "LOBBY_HOST");
        entry.playerLobbyCountText = Add<TextMeshProUGUI>("Count", go);
        entry.joinButton = Add<Button>("Join", go);
        entry.joinButton.onClick.AddListener(entry.JoinLobby);
    });
}
