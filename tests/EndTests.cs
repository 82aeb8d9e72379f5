/*
 * Tests the end of a trial by typing the game's own input commands and then reading its objects,
 * many of them through private fields. StartAsJudge seats the host as judge, with Alice as
 * prosecutor and Bob as defense, and can first connect Twitch. Verdict then strikes a side with
 * the gavel, and Rpcs collects what the two remote players received. Each test ends by asserting
 * that the engine loop recorded no exceptions.
 */
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// The end of the trial: the Twitch viewers' votes, the verdict, the end stats and achievements, playing again.
public class EndTests : Trial
{
    /// <summary>
    /// Checks the named GameObject field's own active flag, not whether its parents are active.
    /// </summary>
    private static bool Active(object screen, string field) => ((GameObject)Get(screen, field)).activeSelf;

    /// <summary>
    /// Joins each received call's arguments with commas, so a guilty judgement reads "True,...".
    /// Calls from both remote players are summed, so one broadcast counts twice.
    /// </summary>
    private string[] Rpcs(string name) => new[] { "Alice", "Bob" }.SelectMany(p => input.remotes[p].connection.Rpcs(name)).Select(a => string.Join(",", a)).ToArray();

    // The host judges, Alice prosecutes, Bob defends; the streamer first signs in to Twitch and turns it on.
    private void StartAsJudge(bool twitch = false)
    {
        // The Twitch sign-in runs from the main menu: the settings screen (4), the two fields,
        // authentication, the connection toggle, then back to the main screen (0).
        if (twitch)
            Type("call MainMenu StartMenu 4", "call Settings StartAuthMenu", "call TMP_InputField@Username set_text Streamer", "call TMP_InputField@Channel set_text streamertv",
                "call TwitchAuthMenu OnAuthenticateButtonClicked", "call TwitchConnection ToggleTooltip", "call MainMenu StartMenu 0");
        // The seat numbers match the lobby's, where J8 in LobbyTests shows seat 3 as judge, 1 as
        // prosecutor and 2 as defense.
        Start(3, ("Alice", 1), ("Bob", 2));
    }

    // The judge turns the gavel to decide and strikes a side's button: the prosecutor's is guilty.
    private void Verdict(string side, bool confirm = true)
    {
        Type("value Select 0 -1");
        Strike($"JudgeButton:{side}_Button");
        // With confirm false the caller handles the confirmation, because five played cards skip
        // it (J32).
        if (confirm) Type("call GameUI ConfirmJudgement true", "wait 2");
    }

    [Fact]
    public void J31_viewers_vote_in_the_judges_poll_and_on_the_verdict()
    {
        StartAsJudge(twitch: true);
        var poll = Ui<TwitchPollUI>();
        // The judge interacts with the poll prop, which opens the poll-creation screen.
        Type("look TwitchPollIInteractable", "press Interact");
        Assert.True(Shown<CreateTwitchPollUI>());
        // The question is typed with underscores, and the shown subject has spaces. viewer1 votes
        // !yes and then !no.
        Type("call TMP_InputField:pollInput set_text Is_the_butler_lying?", "call Button:startPollButton OnPointerClick",
            "chat viewer1 !yes", "chat viewer2 !no", "chat viewer1 !no", "chat viewer3 !a", "chat viewer4 !d", "chat viewer5 !guilty", "wait 1.5");
        Assert.True(Shown<TwitchPollUI>() && !Shown<CreateTwitchPollUI>());
        // 0% yes with viewer1's !yes sent means the later !no replaced it.
        Assert.Equal(("Is the butler lying?", "0%", "100%", "28"), (Text(poll, "pollSubjectText"), Text(poll, "yesPercentText"), Text(poll, "noPercentText"), Text(poll, "timerCountText")));
        // The viewers' verdict gauge is compared to two thirds to three decimals.
        Assert.Equal(2f / 3, ((Image)Get(Ui<TwitchVerdictUI>(), "guiltyImg")).fillAmount, 3);
        Type("wait 30");
        // After 30 more seconds the poll has stopped: one stop RPC for each of the two players.
        Assert.Equal(2, Rpcs("RpcTwitchPollStoped").Length);
        // Halved for the two players, this allows 27 to 30 data updates for each player.
        Assert.InRange(Rpcs("RpcTwitchPollDataUpdated").Length / 2, 27, 30);
        // A vote after the stop leaves yes at 0%, and the poll screen is hidden five seconds
        // later.
        Type("chat viewer2 !yes", "wait 5");
        Assert.False(Shown<TwitchPollUI>());
        Assert.Equal("0%", Text(poll, "yesPercentText"));
        Pick("JudgeHammer");
        Verdict("PROSECUTOR", confirm: false);
        // No cards were played, so this verdict needs confirmation and only opens the confirmation
        // canvas.
        Assert.True(((Canvas)Get(GameUI.instance, "confirmationCanvas")).enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J31_without_twitch_the_poll_and_the_viewers_screens_are_hidden()
    {
        StartAsJudge();
        // Without the Twitch sign-in the poll prop's object is inactive.
        Assert.False(Ui<TwitchPollIInteractable>().gameObject.activeSelf);
        // Starting the poll and the viewers' verdict screen directly must still show neither
        // screen.
        Type("call TwitchPollUI StartPoll Anyone?", "call TwitchVerdictUI EnableTwitchUI Butler cookies");
        Assert.False(Shown<TwitchPollUI>() || Shown<TwitchVerdictUI>());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J32_after_five_cards_the_judges_verdict_ends_the_trial_for_everyone()
    {
        StartAsJudge();
        // Alice, the prosecutor, plays five proof cards, so the verdict below ends the trial
        // without confirmation.
        for (int i = 0; i < 5; i++) Type($"as Alice PlayerAttorney.CmdUseProof Card_{i} Tagline Object PROSECUTOR");
        Pick("JudgeHammer");
        Verdict("PROSECUTOR", confirm: false);
        Type("wait 2");
        var result = Ui<ResultCanvasUI>();
        Assert.True(Shown<ResultCanvasUI>() && Active(result, "guiltyText") && !Active(result, "notGuiltyText") && Active(result, "leave"));
        var punchlines = ((EndPunchlineScriptable)Get(result, "_punchlineScriptable")).guiltyPunchLines;
        // The punch line comes from the guilty list at the index the lobby chose.
        Assert.Equal(punchlines[LobbyManager.instance.punchLineIndex], Text(result, "punchlineText"));
        var accused = Ui<AccusedFaces>();
        // The accused's head material must hold the very same guilty texture object, not a copy.
        Assert.Same(Get(accused, "guiltyHead"), ((Renderer)Get(accused, "headRenderer")).material.GetTexture("_BaseMap"));
        Assert.Contains("event:/Music/Jingles/Guilty", FMODUnity.RuntimeManager.Played);
        Assert.Equal(2, Rpcs("RpcRenderJudgement").Count(r => r.StartsWith("True,")));
        // A Unity object reads false once destroyed, so the trial's game manager is gone.
        Assert.False(GameManager.instance);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J32_under_five_cards_the_verdict_waits_for_the_judges_confirmation()
    {
        StartAsJudge();
        Pick("JudgeHammer");
        Verdict("DEFENSE", confirm: false);
        var confirmation = (Canvas)Get(GameUI.instance, "confirmationCanvas");
        Assert.True(confirmation.enabled);
        // Refusing the confirmation hides it, keeps the game running and sends no judgement to
        // anyone.
        Type("call GameUI ConfirmJudgement false", "wait 1");
        Assert.False(confirmation.enabled || Shown<ResultCanvasUI>());
        Assert.True(GameManager.instance);
        Assert.Empty(Rpcs("RpcRenderJudgement"));
        Verdict("DEFENSE");
        Assert.True(Shown<ResultCanvasUI>() && Active(Ui<ResultCanvasUI>(), "notGuiltyText"));
        Assert.Contains("event:/Music/Jingles/Not_Guilty", FMODUnity.RuntimeManager.Played);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J33_everyone_gets_the_stats_and_highlights_and_the_judge_an_achievement()
    {
        // Presets the saved verdict counter to 9, so this single verdict takes it to 10, where
        // achievement_16 is checked.
        SaveService.Client.Save("JUDGE_VERDICT", 9f);
        StartAsJudge();
        Pick("JudgeHammer");
        // One gavel stun on Alice (connection 1) before the verdict gives her row a stun count of
        // 1 and the higher marker.
        Strike("Player:Player_[connId=1]");
        Verdict("DEFENSE");
        var result = Ui<ResultCanvasUI>();
        var rows = ((Transform)Get(result, "statHolder")).GetComponentsInChildren<GameStatUI>();
        // The stat rows run host, Alice, Bob, and the host's name comes from the Steam persona.
        Assert.Equal(new[] { SteamFriends.GetFriendPersonaName(SteamUser.GetSteamID()), "Alice", "Bob" }, rows.Select(r => Text(r, "pNameText")));
        // Takes the first cell of the row's named list of stat displays.
        StatArrayUI Cell(GameStatUI row, string stat) => ((System.Collections.Generic.List<StatArrayUI>)Get(row, stat))[0];
        var stuns = Cell(rows[1], "_stunCountUI");
        Assert.Equal(("1", true), (stuns.count.text, stuns.higherImg.enabled));
        // Only the attorneys have a speaking time: one of them has the most.
        Assert.Equal((false, 1), (Cell(rows[0], "_speakingTimeUI").higherImg.enabled, rows.Count(r => Cell(r, "_speakingTimeUI").higherImg.enabled)));
        var cards = ((Transform)Get(result, "highlightHolder")).GetComponentsInChildren<StatCard>();
        Assert.InRange(cards.Length, 1, 3);
        var titles = System.IO.File.ReadAllText("Data/Localization/Stats/Stats.json");
        // Each highlight title must appear in the stats localization file as a whole quoted
        // string, not as a substring.
        Assert.All(cards, c => Assert.Contains($"\"{Text(c, "title")}\"", titles));
        foreach (var p in new[] { "Alice", "Bob" })
        {
            var c = input.remotes[p].connection;
            // Each remote player gets exactly one stats message with three rows and one highlights
            // message whose names match the cards in order.
            Assert.Equal(3, c.Messages<GameStatsArray>().Single().gameStats.Length);
            Assert.Equal(cards.Select(x => Text(x, "playerName")), c.Messages<HighlightsArray>().Single().highlights.Select(h => h.playerData.pName));
        }
        Assert.Equal(10f, SaveService.Client.Load<float>("JUDGE_VERDICT", "0").Result);
        Assert.True(SteamUserStats.GetAchievement("achievement_16", out bool unlocked) && unlocked);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void A_prosecutors_win_is_counted_apart_from_the_defenses()
    {
        // The defense counter starts at 9, so a prosecution win counted on it would show as a
        // change.
        SaveService.Client.Save("DEFENSE_WIN", 9f);
        // Here the host prosecutes from seat 1, Alice defends from 2 and Bob judges from 3.
        Start(1, ("Alice", 2), ("Bob", 3));
        // A first argument of true is a guilty verdict, the same first argument read as "True," in
        // J32.
        Type("as Bob PlayerJudge.RenderJudgement true true", "wait 2");
        Assert.Equal((1f, 9f), (SaveService.Client.Load<float>("PROSECUTION_WIN", "0").Result, SaveService.Client.Load<float>("DEFENSE_WIN", "0").Result));
        Assert.False(SteamUserStats.GetAchievement("achievement_15", out bool unlocked) && unlocked);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J34_a_player_leaves_and_the_host_takes_the_others_back_to_the_lobby()
    {
        StartAsJudge();
        Pick("JudgeHammer");
        // Play Again before any verdict leaves the trial running.
        Type("call Button:PlayAgain OnPointerClick");
        Assert.True(GameManager.instance);
        Verdict("DEFENSE");
        // Alice leaves after the verdict, then Play Again takes the host and Bob back to the
        // lobby.
        Type("as Alice CmdLeaveLobby", "wait 1", "call Button:PlayAgain OnPointerClick", "wait 3");
        Assert.Equal(2, LobbyManager.instance.CurrentPlayerCount);
        Assert.False(Object.FindAnyObjectByType<GameUI>());
        // Bob is told to unload the court scene that was loaded on top of the lobby.
        Assert.Contains(input.remotes["Bob"].connection.Messages<Mirror.SceneMessage>(), m => m.sceneOperation == Mirror.SceneOperation.UnloadAdditive);
        Assert.True(Object.FindAnyObjectByType<LobbyUI>().GetComponentInChildren<SelectRoleUI>().GetComponent<Canvas>().enabled);
        // Every role, seat and ready flag is reset, and the ready table and lobby slots are
        // emptied.
        Assert.All(new[] { Of("host"), Of("Bob") }, p => Assert.Equal((ERole.UNDEFINED, 0, false), (p.playerRole, p.emplacementIndex, p.playerUiGo.GetComponent<PlayerLobbyUI>().isReady)));
        Assert.DoesNotContain(true, ((System.Collections.Generic.Dictionary<Mirror.NetworkConnectionToClient, bool>)Get(LobbyManager.instance, "readyToPlay")).Values);
        Assert.Empty(LobbyManager.instance.lobbySlots);
        Assert.Equal("event:/Music/Lobby", FMODUnity.RuntimeManager.Played.Last());
        // Carol fills the empty seat, and a full new trial starts with judge (3), defense (2) and
        // prosecutor (1).
        Type("join Carol", "call SelectRoleUI SelectRole 3", "as Bob SelectRole 2", "as Carol SelectRole 1", "call SelectRoleUI SetReady true", "as Bob Ready true", "as Carol Ready true", "call SelectRoleUI StartGame", "wait 10");
        Assert.True(GameManager.instance.gameStarted);
        Assert.Equal(3, GameManager.instance.rolesInTrial.Count);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
