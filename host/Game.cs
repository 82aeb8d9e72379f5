// The start: what Unity does when the game starts, for the host program and the tests.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    public static void Start()
    {
        EngineLoop.Reset();
        Scenes.Register();
        EngineLoop.RunInitializeOnLoadMethods(typeof(Player).Assembly);
        SceneManager.LoadScene(Scenes.Menu);
        EngineLoop.RunFrames(5);
    }
}
