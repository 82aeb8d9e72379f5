using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

// The lobby: hosting, seats and ready, map and deck, the start of the trial, kick, pause and leave.
public class LobbyTests : Play
{
    private void Host(params string[] players)
    {
        Type("call MainMenu StartMenu 1", "wait 4");
        foreach (var p in players) Type("join " + p);
    }

    private static T One<T>() where T : Object => Object.FindAnyObjectByType<T>(FindObjectsInactive.Include);

    private Player Of(string name) => name == "host" ? Player.LocalPlayer : input.remotes[name].Player;

    private Transform Seat(string name) => ((GameObject)Of(name).playerUiGo).transform.parent;

    [Fact]
    public void Hosting_seats_each_player_in_the_lobby()
    {
        Host("Alice", "Bob");
        Assert.Equal("[LOBBY] Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(3, LobbyManager.instance.CurrentPlayerCount);
        Assert.All(new[] { "host", "Alice", "Bob" }, p => Assert.Equal("Seat 0", Seat(p).name));
        Assert.Contains("event:/Music/Lobby", FMODUnity.RuntimeManager.Played);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
