// The start: builds the lobby scene and the networked prefabs that the network manager spawns.
using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneKit;

public static class LobbyScene
{
    public static void Build(Scene scene)
    {
        Complete(scene);
    }
}

public static partial class Prefabs
{
    public static GameObject Player => Get("Player", go => { });
    public static GameObject PlayerLobbyUI => Get("PlayerLobbyUI", go => { });
    public static GameObject VoicePlayerUI => Get("VoicePlayerUI", go => { });
    public static GameObject GameManager => Get("GameManager", go => { });
}
