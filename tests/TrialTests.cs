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

    private static string[] Hand() => Object.FindAnyObjectByType<HandUI>().GetComponentsInChildren<HandCardUI>(true).Select(c => (string)Get(c, "title")).ToArray();

    private ProofStruct[] Sent(string name) => input.remotes[name].connection.Rpcs("TargetProofSelected").Select(a => ((System.Collections.Generic.List<ProofStruct>)a[0]).ToArray()).SingleOrDefault();

    [Fact]
    public void J14_each_attorney_gets_ten_different_cards_of_the_deck_in_its_hand()
    {
        Start(1);
        var deck = ((EvidenceDeck)Get(GameManager.instance, "_deckToUse")).proofs.Select(p => p.content).ToList();
        var mine = Hand();
        var his = Sent("Alice").Select(p => p.content).ToArray();
        Assert.Equal((10, 10), (mine.Length, his.Length));
        Assert.Equal(20, mine.Concat(his).Distinct().Count(deck.Contains));
        Assert.Null(Sent("Bob"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
