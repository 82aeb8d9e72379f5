using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;
using static SceneKit;

// The trial: the court's start, the evidence hand, the accusation, cards on the board, the floor and the witness.
public class TrialTests : Trial
{
    // The host takes seat `host`, Alice and Bob the rest of prosecutor, defense and judge.
    private void Start(int host) => Start(host, new[] { 1, 2, 3 }.Where(s => s != host).Zip(new[] { "Alice", "Bob" }, (s, n) => (n, s)).ToArray());

    /// <summary>
    /// Start(1) seats the host as prosecutor, the first joined player as defense and the second as
    /// judge.
    /// </summary>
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
        // With no witness player, the bot waits inactive at the stand. The chair rig can't be
        // found, so GameObject.Find returns null, which counts as false.
        Assert.False(bot.gameObject.activeSelf || GameObject.Find("Puppet_Rig_Witness_Chair"));
        Assert.False(Object.FindAnyObjectByType<Dog>(FindObjectsInactive.Include).gameObject.activeSelf);
        var hammer = Object.FindAnyObjectByType<JudgeHammer>();
        // The hammer must hang under TR_Hammer and be owned by the judge client's connection, so
        // only the judge can use it.
        Assert.Equal((GameObject.Find("TR_Hammer").transform, input.remotes["Bob"].connection), (hammer.transform.parent, hammer.connectionToClient));
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Includes inactive cards, so cards that are hidden after being played still count as part of
    /// the hand.
    /// </summary>
    private static string[] Hand() => Object.FindAnyObjectByType<HandUI>().GetComponentsInChildren<HandCardUI>(true).Select(c => (string)Get(c, "title")).ToArray();

    /// <summary>
    /// Takes the card list from the single TargetProofSelected call sent to that client. It gives
    /// null when none was sent, and throws if more than one was sent.
    /// </summary>
    private ProofStruct[] Sent(string name) => input.remotes[name].connection.Rpcs("TargetProofSelected").Select(a => ((System.Collections.Generic.List<ProofStruct>)a[0]).ToArray()).SingleOrDefault();

    /// <summary>
    /// Sends an accusation without a picture. The five-second wait lets it reach every client.
    /// </summary>
    private void Accuse() => Type("call TMP_InputField:defandInput set_text The_Butler", "call TMP_InputField:chargeInput set_text stealing_the_cookies", "call ChargeUI SendAccusation", "wait 5");

    // The host opens its evidence folder and clicks the first card of its hand.
    private void PlayCard() => Type("look EvidenceFile:Prosecutor_File", "press Interact", "release Interact", "wait 1.5", "call HandCardUI OnPointerDown", "wait 1.5");

    /// <summary>
    /// Counts the revealed slots in the board list stored under the given field name.
    /// </summary>
    private static int Revealed(string slots) => ((System.Collections.Generic.List<ProofBoardUI>)Get(Object.FindAnyObjectByType<BoardUI>(), slots)).Count(s => s.Revealed);

    [Fact]
    public void J14_each_attorney_gets_ten_different_cards_of_the_deck_in_its_hand()
    {
        Start(1);
        var deck = ((EvidenceDeck)Get(GameManager.instance, "_deckToUse")).proofs.Select(p => p.content).ToList();
        var mine = Hand();
        var his = Sent("Alice").Select(p => p.content).ToArray();
        // Each attorney holds ten cards. Twenty distinct titles that are all found in the deck
        // mean the hands don't overlap and every card comes from the deck.
        Assert.Equal((10, 10), (mine.Length, his.Length));
        Assert.Equal(20, mine.Concat(his).Distinct().Count(deck.Contains));
        // The judge must be dealt no cards at all.
        Assert.Null(Sent("Bob"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J15_the_prosecutors_accusation_and_picture_reach_everyone()
    {
        Start(1);
        // Writes an 8x8 all-red PNG into the persistent data folder, and the file command points
        // the picker at it.
        var picture = new Texture2D(8, 8);
        picture.SetPixels(Enumerable.Repeat(Color.red, 64).ToArray());
        var path = System.IO.Path.Combine(Application.persistentDataPath, "accused.png");
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        System.IO.File.WriteAllBytes(path, picture.EncodeToPNG());
        Type("file " + path, "call ChargeUI LoadTexture", "call TMP_InputField:defandInput set_text The_Butler",
            "call TMP_InputField:chargeInput set_text stealing_the_cookies", "call ChargeUI SendAccusation", "wait 5");
        var popUp = Object.FindAnyObjectByType<ChargePopUp>();
        Assert.True(popUp.GetComponent<Canvas>().enabled);
        Assert.Equal(("The Butler", "stealing the cookies"), (((TMPro.TMP_Text)Get(popUp, "defendantsName")).text, ((TMPro.TMP_Text)Get(popUp, "chargesTxt")).text));
        var photo = (Texture2D)((Renderer)Get(Object.FindAnyObjectByType<AccusedFaces>(), "photoRenderer")).material.GetTexture("_BaseMap");
        // The picture must arrive 256 pixels wide and still be red at (100, 100), a point that
        // only exists in the resized image.
        Assert.Equal((256, Color.red), (photo.width, photo.GetPixel(100, 100)));
        foreach (var p in new[] { "Alice", "Bob" })
            Assert.Equal("The Butler", input.remotes[p].connection.Rpcs("RpcAccusationSent").Single()[0]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void An_accusation_without_a_picture_keeps_the_accused_default_face()
    {
        Start(1);
        var photo = ((Renderer)Get(Object.FindAnyObjectByType<AccusedFaces>(), "photoRenderer")).material.GetTexture("_BaseMap");
        Accuse();
        // The third argument of the RPC is a texture of width 0, and the accused's material must
        // keep the very same texture object.
        Assert.Equal(0, ((AccusedTexture)input.remotes["Alice"].connection.Rpcs("RpcAccusationSent").Single()[2]).width);
        Assert.Same(photo, ((Renderer)Get(Object.FindAnyObjectByType<AccusedFaces>(), "photoRenderer")).material.GetTexture("_BaseMap"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J16_on_its_turn_an_attorney_plays_at_most_five_cards_onto_every_board()
    {
        Start(1);
        Accuse();
        PlayCard();
        // The card played before the judge gives the floor must be ignored, so the board still
        // shows 0 revealed.
        Type("press Cancel", "release Cancel", "as Bob PlayerJudge.GiveSpeech PROSECUTOR");
        Assert.Equal(0, Revealed("prosecutorProofs"));
        for (int i = 0; i < 4; i++) PlayCard();
        // After four more cards, five played in total, the middle music must not have started yet.
        Assert.DoesNotContain("event:/Music/Trial/Base_Middle", FMODUnity.RuntimeManager.Played);
        PlayCard();
        // This is the sixth card played with the floor and must be refused. Board, counter and
        // clients must all stop at five.
        PlayCard();
        Assert.Equal((5, 5), (Revealed("prosecutorProofs"), GameManager.instance.UsedProofCount));
        Assert.All(new[] { "Alice", "Bob" }, p => Assert.Equal(5, input.remotes[p].connection.Rpcs("RpcUsedProof").Count()));
        // All cards minus the active ones gives the hidden, played cards.
        Assert.Equal(5, Hand().Length - Object.FindAnyObjectByType<HandUI>().GetComponentsInChildren<HandCardUI>().Length);
        Assert.Contains("event:/Music/Trial/Base_Middle", FMODUnity.RuntimeManager.Played);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J17_the_judge_gives_and_takes_back_the_floor_and_the_attorney_hands_it_back()
    {
        // Start(3) seats the host as judge, the first joined player as prosecutor and the second
        // as defense.
        Start(3);
        var alice = Of("Alice").PlayerAttorney;
        var sirene = GameObject.Find("Prosecutor_Beacon").GetComponent<Sirene>();
        bool Shows(string light) => ((GameObject)Get(sirene, light)).activeSelf;
        Pick("JudgeHammer");
        Strike("JudgeButton:PROSECUTOR_Button");
        Assert.True(alice.myTurn && Shows("turnGo") && GameObject.Find("Prosecutor_Bell"));
        // A second strike takes the floor back, and a third gives it again before the attorney
        // hands it back by command.
        Strike("JudgeButton:PROSECUTOR_Button");
        Assert.False(alice.myTurn || Shows("turnGo"));
        Strike("JudgeButton:PROSECUTOR_Button");
        input.remotes["Alice"].connection.SendCommand(alice, "CmdGiveBackSpeech", Vector3.zero);
        Type("wait 0.5");
        Assert.False(alice.myTurn || Shows("turnGo"));
        // Handing back must clear the turn and beacon and reach the attorney's own client exactly
        // once.
        Assert.Single(input.remotes["Alice"].connection.Rpcs("TargetSpeechGivenBack"));
        // Striking the player object for connection 1 must light the mute light on the
        // prosecutor's beacon.
        Strike("Player:Player_[connId=1]");
        Assert.True(Shows("muteGo"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void The_floors_tooltip_stays_over_a_plain_one_while_its_timer_runs()
    {
        Start(1);
        Accuse();
        Type("as Bob PlayerJudge.GiveSpeech PROSECUTOR", "wait 1", "look NotePad:Prosecutor_NotePad", "wait 0.5");
        // Looking at a notepad while the floor timer runs must keep the floor tooltip rather than
        // show the prop's own.
        Assert.Equal("You have the floor! Talk, play evidence or ask for your witness.", Text(GameUI.instance, "toolTipContent"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J18_the_board_shows_the_trial_and_the_judge_rejects_and_restores_a_card_on_every_board()
    {
        Start(3);
        // The joined prosecutor plays a card directly, and holding ShowBoard opens the board
        // canvas.
        Type("as Alice PlayerAttorney.UseProof A_rubber_duck It_saw_everything Object", "wait 1", "press ShowBoard", "wait 1");
        var board = Object.FindAnyObjectByType<BoardUI>();
        Assert.True(((Canvas)Get(board, "boardCanvas")).enabled);
        Assert.Equal(Extentions.GetTimeWithFormat(GameManager.instance.GameDuration), ((TMPro.TMP_Text)Get(board, "gameDurationTxt")).text);
        // Playing that card is expected to raise the judge's stat_17 to 1.
        Assert.Equal(1, GameManager.instance.stats.Single(s => s.playerData.role == ERole.JUDGE).stats.Single(s => s.name == "stat_17").value);
        var card = ((System.Collections.Generic.List<ProofBoardUI>)Get(board, "prosecutorProofs"))[0];
        Type("call ProofBoardUI ToggleRejected");
        Assert.True(card.IsRejected && ((GameObject)Get(card, "_rejected")).activeSelf);
        Type("call ProofBoardUI ToggleRejected", "release ShowBoard", "wait 0.5");
        Assert.False(card.IsRejected || ((Canvas)Get(board, "boardCanvas")).enabled);
        // Rejecting and restoring the card must reach both clients in that order, as true then
        // false.
        Assert.All(new[] { "Alice", "Bob" }, p => Assert.Equal(new[] { true, false }, input.remotes[p].connection.Rpcs("RpcToggleRejected").Select(a => (bool)a[0])));
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Reads the witness data stored on GameManager under the given field name.
    /// </summary>
    private static WitnessGameData Witness(string field) => (WitnessGameData)Get(GameManager.instance, field);

    /// <summary>
    /// Reads the horizontal texture offset, which selects the sign's picture.
    /// </summary>
    private static float SignPicture(WitnessSign sign) => ((Material)Get(sign, "frontMat")).GetTextureOffset("_BaseMap").x;

    [Fact]
    public void J19_the_judge_hears_the_request_and_calls_then_dismisses_the_witness_bot()
    {
        Start(3);
        Type("as Alice PlayerAttorney.AskWitness", "wait 1");
        var notification = Object.FindAnyObjectByType<WitnessNotificationUI>();
        Assert.True(notification.GetComponent<Canvas>().enabled);
        // The notification shows the prosecution witness's name, and its image sprite is named
        // after that witness's reference.
        Assert.Equal(Witness("witnessDataProc").witnessName, ((TMPro.TMP_Text)Get(notification, "witnessNameText")).text);
        Assert.Equal(Witness("witnessDataProc").witness_ref, ((UnityEngine.UI.Image)Get(notification, "witnessImage")).sprite.name);
        Type("look JudgeHammer", "press Interact", "release Interact", "wait 1", "value Select 0 1", "wait 0.5");
        Strike("JudgeButton:PROSECUTOR_Button");
        var bot = Object.FindAnyObjectByType<WitnessBot>(FindObjectsInactive.Include);
        Assert.True(bot.GetComponentsInChildren<Transform>(true).All(t => t.gameObject.activeInHierarchy) && ((Animator)Get(bot, "animator")).GetBool("Pleading_Bool"));
        // Each picture is offset 0.125 along the sign texture. A reference at index 2 of
        // WitnessRefs gives an offset of 0.25.
        Assert.Equal(0.125f * System.Array.IndexOf(Prefabs.WitnessRefs, Witness("witnessDataProc").witness_ref), SignPicture((WitnessSign)Get(bot, "witnessSign")));
        Strike("JudgeButton:PROSECUTOR_Button");
        // A second strike on the same button must deactivate the bot.
        Assert.False(bot.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void A_witness_player_called_for_the_defense_goes_to_the_stand_and_back_to_the_chair()
    {
        // The host takes seat 4 as the witness player, so the bot must stay inactive.
        Start(4, ("Alice", 1), ("Bob", 2), ("Carol", 3));
        Assert.False(Object.FindAnyObjectByType<WitnessBot>(FindObjectsInactive.Include).gameObject.activeInHierarchy);
        Type("as Carol PlayerJudge.CallWitness DEFENSE", "wait 1");
        var host = Player.LocalPlayer;
        Assert.Equal(GameObject.Find("Puppet_Rig_Witness_Stand").transform.position, host.transform.position);
        var canvas = Object.FindAnyObjectByType<WitnessCanvas>();
        Assert.True(canvas.GetComponent<Canvas>().enabled);
        Assert.Equal((Witness("witnessDataDef").witnessName, "Witness for the defense"), (((TMPro.TMP_Text)Get(canvas, "witnessNameText")).text, ((TMPro.TMP_Text)Get(canvas, "witnessForText")).text));
        Assert.Equal(0.125f * System.Array.IndexOf(Prefabs.WitnessRefs, Witness("witnessDataDef").witness_ref), SignPicture((WitnessSign)Get(host.PlayerWitness, "witnessSign")));
        // Calling the defense witness again moves the player from the stand to the chair and hides
        // the witness canvas.
        Type("as Carol PlayerJudge.CallWitness DEFENSE", "wait 1");
        Assert.Equal(GameObject.Find("Puppet_Rig_Witness_Chair").transform.position, host.transform.position);
        Assert.False(canvas.GetComponent<Canvas>().enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
