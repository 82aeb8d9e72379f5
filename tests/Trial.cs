using System.Linq;
using TMPro;
using UnityEngine;
using static SceneKit;

// A trial started from the menu as the players would start it: they join, take their seats, ready, and the host starts.
public abstract class Trial : Play
{
    /// <summary>
    /// "host" is the local player; any other name is the remote that joined under that name.
    /// </summary>
    protected Player Of(string name) => name == "host" ? Player.LocalPlayer : input.remotes[name].Player;

    // The host looks at a prop and interacts with it (picks it up, opens it).
    protected void Pick(string prop) => Type("look " + prop, "press Interact", "release Interact", "wait 1");

    // The host looks at a target and uses what it holds on it.
    protected void Strike(string target) => Type("look " + target, "press Use", "release Use", "wait 1");

    /// <summary>
    /// Inactive objects are included, so a hidden canvas is still found.
    /// </summary>
    protected static T Ui<T>() where T : Object => Object.FindAnyObjectByType<T>(FindObjectsInactive.Include);

    /// <summary>
    /// A canvas is shown when its Canvas component is enabled, not when its object is active.
    /// </summary>
    protected static bool Shown<T>() where T : Component => Ui<T>().GetComponent<Canvas>().enabled;

    protected static string Text(object holder, string field) => ((TMP_Text)Get(holder, field)).text;

    /// <summary>
    /// This throws if no player has the role or the player has no stat of that name.
    /// </summary>
    protected static float Stat(ERole role, string name) => GameManager.instance.stats.First(s => s.playerData.role == role).stats.First(s => s.name == name).value;

    // The host takes seat `host`; each other player joins and takes its seat (1 prosecutor, 2 defense, 3 judge, 4 witness, 5 journalist, 6 bailiff, 7-9 jurors).
    protected void Start(int host, params (string name, int seat)[] others)
    {
        // The order matters: every player must have joined before an "as" command can act for it,
        // and everyone must be ready before the host starts. The last wait covers loading the
        // court.
        Type("call MainMenu StartMenu 1", "wait 3");
        foreach (var (name, _) in others) Type("join " + name);
        Type("call SelectRoleUI SelectRole " + host);
        foreach (var (name, seat) in others) Type($"as {name} SelectRole {seat}");
        Type("call SelectRoleUI SetReady true");
        foreach (var (name, _) in others) Type($"as {name} Ready true");
        Type("call SelectRoleUI StartGame", "wait 10");
    }
}
