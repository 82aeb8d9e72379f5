/*
 * Plays one seated role per test and checks each seat's props and the player's own controls:
 * publishing articles, throwing paper planes, the notepad and rule book, camera modes and zoom,
 * push-to-talk voice, stuns and emotes. Each test starts a trial through Trial.Start, acts as the
 * host with scripted input, then compares local UI state against the RPCs recorded on each remote
 * client's connection. Stats are read from GameManager and achievements from Steam user stats.
 * Every test ends by requiring that the engine loop recorded no exceptions.
 */
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using Xunit;
using static SceneKit;

// The props at each seat and the player's own means: the typewriter, paper balls, notepad, rule book, camera, voice and emotes.
public class TableTests : Trial
{
    /// <summary>
    /// The host sits in seat 5 as the journalist. The three joined players take prosecutor, defense
    /// and judge.
    /// </summary>
    private void StartAsJournalist() => Start(5, ("Alice", 1), ("Bob", 2), ("Carol", 3));

    [Fact]
    public void J25_the_journalist_publishes_an_article_onto_every_board()
    {
        StartAsJournalist();
        Pick("Typewritter");
        Assert.True(Shown<ArticleCreationUICanvas>());
        // The title is typed with underscores where the assertions expect spaces. The wait lets
        // the publish reach the board, the pop-up and the clients.
        Type("call TMP_InputField:titleInput set_text Judge_Sleeps_In_Court", "call ArticleCreationUICanvas Publish", "wait 3");
        Assert.False(Shown<ArticleCreationUICanvas>());
        Assert.Equal("Judge Sleeps In Court", Text(((BoardNewsUI[])Get(Ui<BoardUI>(), "news"))[0], "articleTitleTxt"));
        Assert.Equal("Judge Sleeps In Court", Text(Ui<ArticlePopUpCanvas>(), "articleTitleTxt"));
        Assert.True(Shown<ArticlePopUpCanvas>());
        // The counter reads published over the limit of three, so one article shows as 1/3.
        Assert.Equal("1/3", Text(Ui<ArticleCreationUICanvas>(), "publishedCountText"));
        Assert.Equal(1, Stat(ERole.JOURNALIST, "stat_07"));
        // Each of the two clients must receive exactly one RpcPublish whose first argument is the
        // title.
        Assert.All(new[] { "Alice", "Bob" }, p => Assert.Equal("Judge Sleeps In Court", input.remotes[p].connection.Rpcs("RpcPublish").Single()[0]));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void An_article_needs_a_title_and_the_journalist_publishes_three_at_most()
    {
        StartAsJournalist();
        Pick("Typewritter");
        // Publishing with an empty title must not count, so the counter stays at 0/3.
        Type("call ArticleCreationUICanvas Publish");
        Assert.Equal("0/3", Text(Ui<ArticleCreationUICanvas>(), "publishedCountText"));
        for (int i = 1; i <= 3; i++)
        {
            Type($"call TMP_InputField:titleInput set_text News_{i}", "call ArticleCreationUICanvas Publish");
            // Publishing closes the typewriter canvas, so it is picked up again before each next
            // article.
            Pick("Typewritter");
        }
        // A fourth publish must leave the canvas open with the button disabled, and no fourth RPC
        // may reach any client.
        Type("call TMP_InputField:titleInput set_text News_4", "call ArticleCreationUICanvas Publish", "wait 1");
        Assert.True(Shown<ArticleCreationUICanvas>());
        Assert.False(((UnityEngine.UI.Button)Get(Ui<ArticleCreationUICanvas>(), "publishButton")).interactable);
        Assert.Equal("3/3", Text(Ui<ArticleCreationUICanvas>(), "publishedCountText"));
        Assert.Equal(new object[] { "News 1", "News 2", "News 3" }, input.remotes["Alice"].connection.Rpcs("RpcPublish").Select(a => a[0]));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void Another_seats_notepad_and_rule_book_do_not_open()
    {
        StartAsJournalist();
        // These props belong to other seats. Neither UI may open, and the host must hold no
        // current interaction.
        Pick("NotePad:Defense_NotePad");
        Pick("RuleBook:Jury_1_RuleBook");
        Assert.False(Shown<NotePadUI>() || Shown<RuleBookUI>());
        Assert.Null(Of("host").PlayerInteraction.currentInteraction);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J26_a_paper_ball_folded_into_a_plane_hits_a_player_on_every_client_and_is_used_up()
    {
        StartAsJournalist();
        Pick("Projectile");
        var plane = (Projectile)Of("host").PlayerInteraction.currentInteraction;
        // A Select value of 1 followed by 0 makes one discrete input, which is expected to turn
        // the ball into its Plane form.
        Type("value Select 0 1", "value Select 0 0", "wait 0.5");
        Assert.True(plane.transform.Find("Plane").gameObject.activeSelf);
        // Spaces in the player's object name become underscores so the look target stays one token
        // of the command.
        Type("look Player:" + Of("Alice").name.Replace(' ', '_'), "press Use", "release Use", "wait 2");
        Assert.Contains("event:/SFX/Paper_Ball/Hit", FMODUnity.RuntimeManager.Played);
        // Every client, including the hit player's own, must receive exactly one RpcHit aimed at
        // the hit player's collision component.
        Assert.All(new[] { "Alice", "Bob", "Carol" }, p => Assert.Equal(Of("Alice").GetComponent<PlayerCollision>(), input.remotes[p].connection.received.Single(r => r.name == "RpcHit").target));
        Assert.Equal(1, Stat(ERole.JOURNALIST, "stat_04"));
        // Only two balls may remain unused afterwards, so the thrown one is spent. Interacting
        // with the props again must leave the host holding nothing.
        Assert.Equal(2, Object.FindObjectsByType<Projectile>(FindObjectsSortMode.None).Count(p => !p.Used));
        Type("look Projectile", "press Interact", "release Interact");
        Assert.Null(Of("host").PlayerInteraction.currentInteraction);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J27_the_notepad_keeps_the_notes_and_counts_them_and_the_rule_book_opens_and_closes()
    {
        StartAsJournalist();
        Pick("NotePad:Journalist_NotePad");
        Assert.True(Shown<NotePadUI>());
        Type("call TMP_InputField:notePadInputField set_text the_butler_lies", "press Cancel", "release Cancel", "wait 1");
        Assert.False(Shown<NotePadUI>());
        Assert.Equal("the butler lies", Text(GameObject.Find("Journalist_NotePad").GetComponent<NotePad>(), "wsNotePadText"));
        // The stat counts characters: "the butler lies" is 3 + 1 + 6 + 1 + 4 = 15, spaces
        // included.
        Assert.Equal(15, Stat(ERole.JOURNALIST, "stat_16"));
        Pick("RuleBook:Journalist_RuleBook");
        Assert.True(Shown<RuleBookUI>());
        Type("call RuleBookUI CloseRuleBook", "wait 1");
        Assert.False(Shown<RuleBookUI>());
        // Reopening the notepad after the rule book is closed checks that closing leaves the
        // seat's props usable.
        Pick("NotePad:Journalist_NotePad");
        Assert.True(Shown<NotePadUI>());
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Returns the virtual camera the main camera's Cinemachine brain is currently driven by.
    /// </summary>
    private static CinemachineVirtualCameraBase Live() => Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera;

    [Fact]
    public void J28_looking_turns_the_camera_using_a_prop_goes_third_person_and_zoom_narrows_the_view()
    {
        StartAsJournalist();
        var cam = Of("host").CustomPlayerCameraFPS;
        var pan = cam.GetComponent<CinemachinePanTilt>();
        float from = pan.PanAxis.Value, gain = cam.GetComponent<CinemachineInputAxisController>().Controllers[0].Input.Gain;
        // A Look value of 40 followed by 0 gives one horizontal input. The pan axis must move by
        // 40 times the controller gain, compared to three decimals.
        Type("value Look 40 0", "value Look 0 0");
        Assert.Equal(from + 40 * gain, pan.PanAxis.Value, 3);
        Assert.Equal(cam.transform.rotation, Camera.main.transform.rotation);
        Pick("Typewritter");
        Assert.True(Shown<ArticleCreationUICanvas>());
        // Using a prop switches the live camera to third person, and Cancel must return it to
        // first person.
        Assert.Equal(Of("host").CustomPlayerCameraTPS.Vcam, Live());
        Type("press Cancel", "release Cancel", "wait 1");
        Assert.Equal(cam.Vcam, Live());
        Type("press Zoom", "wait 1");
        // Holding Zoom narrows the main camera's field of view to 30, and releasing it brings it
        // back to 60.
        Assert.Equal(30, Camera.main.fieldOfView, 3);
        Type("release Zoom", "wait 1");
        Assert.Equal(60, Camera.main.fieldOfView, 3);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void A_witness_on_the_stand_stays_in_third_person_until_sent_back()
    {
        // The host takes seat 4 as the witness, and the third joined player is the judge who calls
        // it.
        Start(4, ("Alice", 1), ("Bob", 2), ("Carol", 3));
        var host = Of("host");
        Type("as Carol PlayerJudge.CallWitness PROSECUTOR", "wait 1");
        Assert.Equal(host.CustomPlayerCameraTPS.Vcam, Live());
        // An emote pressed on the stand must not start, and the host must stay in third person.
        Type("press Emote1", "release Emote1", "wait 3");
        Assert.False(host.PlayerEmote.InEmote || host.FPSMode);
        Assert.Equal(host.CustomPlayerCameraTPS.Vcam, Live());
        // Calling the same side a second time sends the witness back, which restores first person.
        Type("as Carol PlayerJudge.CallWitness PROSECUTOR", "wait 1");
        Assert.Equal(host.CustomPlayerCameraFPS.Vcam, Live());
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Reads whether one of the player's canvas icons is enabled, by the icon's field name.
    /// </summary>
    private static bool Icon(Player p, string image) => ((UnityEngine.UI.Image)Get(p.GetComponentInChildren<PlayerCanvas>(), image)).enabled;

    [Fact]
    public void J29_push_to_talk_drives_the_speaking_icon_and_the_lips_and_a_stunned_player_is_muted_for_everyone()
    {
        // The host sits as judge so it can pick up the hammer, and the player to be stunned sits
        // as prosecutor.
        Start(3, ("Alice", 1), ("Bob", 2), ("Carol", 5));
        var (host, alice) = (Of("host"), Of("Alice"));
        var lip = (LipTarget)Get(host.PlayerLipsync, "rLipTarget");
        // Voice activation index 0 is expected to mean push-to-talk, so speech without the key
        // held must not light the icon.
        Type("call PauseUI GoToSettings", "call TMP_Dropdown:VoiceActivation set_value 0", "call PauseUI BackFromSettings", "speak host 0.1", "wait 0.5");
        Assert.False(Icon(host, "speechDetectedImg"));
        Type("press PTT", "wait 0.2");
        // Holding push-to-talk must light the icon and move the lip target below its start
        // position.
        Assert.True(Icon(host, "speechDetectedImg") && lip.transform.position.y < lip.start.position.y);
        Assert.All(input.remotes.Values, r => Assert.Contains(r.connection.received, m => m.name == "voiceEnergy" && m.target == host.PlayerLipsync));
        Type("release PTT", "wait 0.2");
        Assert.False(Icon(host, "speechDetectedImg"));
        // The other player's own activation mode was never changed, so its speech lights its icon
        // without a key.
        Type("speak Alice 0.1", "wait 0.2");
        Assert.True(Icon(alice, "speechDetectedImg"));
        Pick("JudgeHammer");
        Strike("Player:" + alice.name.Replace(' ', '_'));
        // Striking the player with the hammer must replace the speaking icon with the muted one.
        // The two other clients must receive the stun data.
        Assert.True(!Icon(alice, "speechDetectedImg") && Icon(alice, "micMutedImg"));
        Assert.All(new[] { "Bob", "Carol" }, p => Assert.Contains(input.remotes[p].connection.received, m => m.name == "stunData" && m.target == alice.PlayerStun));
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Presses and releases one numbered emote key the given number of times, with no wait in
    /// between.
    /// </summary>
    private void Emote(int key, int times = 1)
    {
        for (int i = 0; i < times; i++) Type("press Emote" + key, "release Emote" + key);
    }

    [Fact]
    public void J30_an_emote_from_the_wheel_or_a_key_plays_on_every_client_and_the_250th_unlocks_its_achievement()
    {
        StartAsJournalist();
        var host = Of("host");
        // Opening the wheel, hovering Emote_3 and releasing picks emote 3.
        Type("press Emote", "call WheelUIButton:Emote_3 OnPointerEnter", "release Emote", "wait 0.5");
        Assert.True(host.PlayerEmote.InEmote && host.GetComponentsInChildren<ParticleSystem>().Single(p => p.name == "Taunt FX").isPlaying);
        Assert.Equal(host.CustomPlayerCameraTPS.Vcam, Live());
        Assert.Contains("event:/SFX/Emotes/Taunt", FMODUnity.RuntimeManager.Played);
        // Each client must receive exactly one RpcManageEmoteFx carrying 3 and true. The animator
        // trigger each client gets last must be Taunt_Trigger.
        Assert.All(input.remotes.Values, r => Assert.Equal(new object[] { 3, true }, r.connection.Rpcs("RpcManageEmoteFx").Single()));
        Assert.All(input.remotes.Values, r => Assert.Equal("Taunt_Trigger", r.connection.Rpcs("SetTrigger").Last()[0]));
        Type("wait 2");
        Assert.False(host.PlayerEmote.InEmote);
        Assert.Equal(host.CustomPlayerCameraFPS.Vcam, Live());
        // After the wheel emote and 249 key emotes the achievement must still be locked. One more
        // press unlocks it, and the stat reads 251 in total.
        Emote(1, 249);
        Steamworks.SteamUserStats.GetAchievement("achievement_12", out bool unlocked);
        Assert.False(unlocked);
        Emote(1);
        Steamworks.SteamUserStats.GetAchievement("achievement_12", out unlocked);
        Assert.True(unlocked);
        Assert.Equal(251, Stat(ERole.JOURNALIST, "stat_18"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
