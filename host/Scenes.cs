// The start: the game's scenes, each built in code by its builder (no scene files).
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string Menu = "[MENU] STEAM Main Menu";
    public const string Lobby = "[LOBBY] Lobby";
    public static readonly string[] Maps = { "[MAP] Base Court", "[MAP] Medieval Court", "[MAP] Sci-fi Court" };

    public static void Register()
    {
        SceneManager.Register(Menu, MenuScene.Build);
        SceneManager.Register(Lobby, LobbyScene.Build);
        foreach (var map in Maps) SceneManager.Register(map, CourtScene.Build);
    }
}
