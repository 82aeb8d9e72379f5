using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;
using static SceneKit;

// The trial: the court's start, the evidence hand, the accusation, cards on the board, the floor and the witness.
public class TrialTests : Play
{
    private Player Of(string name) => name == "host" ? Player.LocalPlayer : input.remotes[name].Player;

    // The host takes seat `host`, Alice and Bob the next two of prosecutor, defense, judge; all ready, the host starts.
    private void Start(int host)
    {
        Type("call MainMenu StartMenu 1", "wait 3", "join Alice", "join Bob");
        var others = new[] { 1, 2, 3 }.Where(s => s != host).ToArray();
        Type("call SelectRoleUI SelectRole " + host, "as Alice SelectRole " + others[0], "as Bob SelectRole " + others[1],
            "call SelectRoleUI SetReady true", "as Alice Ready true", "as Bob Ready true", "call SelectRoleUI StartGame", "wait 10");
    }

    [Fact]
    public void J8_the_court_seats_everyone_and_stands_in_for_the_missing_witness_and_bailiff()
    {
        Start(1);
        Assert.True(GameManager.instance.gameStarted);
        foreach (var (p, seat) in new[] { ("host", "Prosecutor"), ("Alice", "Defense"), ("Bob", "Judge") })
            Assert.Equal(GameObject.Find("Puppet_Rig_" + seat).transform.position, Of(p).transform.position);
        Assert.True(Of("host").PlayerAttorney.enabled && Of("Alice").PlayerAttorney.enabled && Of("Bob").PlayerJudge.enabled);
        Assert.True(Object.FindAnyObjectByType<ChargeUI>().GetComponent<Canvas>().enabled);
        var bot = Object.FindAnyObjectByType<WitnessBot>(FindObjectsInactive.Include);
        Assert.Equal(GameObject.Find("Puppet_Rig_Witness_Stand").transform.position, bot.transform.position);
        Assert.False(Object.FindAnyObjectByType<Dog>(FindObjectsInactive.Include).gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
