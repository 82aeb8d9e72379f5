/*
 * Tests the props each role handles, seating the host as judge (3), bailiff (6) or juror (7). The
 * Use helper looks at a target, holds Use for a time and releases it. A hold of 1.5 seconds gives
 * a charged hit, and no hold gives a plain one. Each test then checks local state, stats and the
 * RPCs the remote players received, and ends by asserting that the engine loop recorded no
 * exceptions.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using Xunit;
using static SceneKit;

// The props: the gavel, stuns, the jurors' buzzers and slates, the bailiff's tools and the dog.
public class PropsTests : Trial
{
    /// <summary>
    /// The extra half second after release lets the hit's effects and RPCs arrive.
    /// </summary>
    private void Use(string target, float hold = 0) => Type("look " + target, "press Use", "wait " + hold, "release Use", "wait 0.5");

    [Fact]
    public void J20_the_judge_chooses_the_gavels_mode_charges_it_and_strikes_the_desk()
    {
        Start(3, ("Alice", 1), ("Bob", 2));
        Pick("JudgeHammer");
        var hammer = Of("host").PlayerJudge.Hammer;
        Assert.Same(hammer, Of("host").PlayerInteraction.currentInteraction);
        var tip = (TMPro.TMP_Text)Get(GameUI.instance, "toolTipContent");
        // One forward step of the selector puts the gavel in Witness mode, with its texture
        // shifted to 0.35 and the trap door not in verdict mode. A second step gives Decide.
        Type("value Select 0 1", "wait 0.5");
        Assert.Equal((EHammerType.Witness, "Strike a desk to call that side's witness to the stand."), (hammer.HammerType, tip.text));
        Assert.Equal(0.35f, ((Material)Get(hammer, "hammerMat")).mainTextureOffset.y);
        Assert.False((bool)Get(Object.FindAnyObjectByType<DeskTrapDoor>(), "isVerdict"));
        Type("value Select 0 1", "wait 0.5");
        Assert.Equal((EHammerType.Decide, "Strike a desk to render the verdict for that side."), (hammer.HammerType, tip.text));
        Assert.True((bool)Get(Object.FindAnyObjectByType<DeskTrapDoor>(), "isVerdict"));
        // A charged strike on the desk plays the loaded effect, sets HammerLoading to 1 and shakes
        // the camera harder than 1.
        Use("JudgeDesk", 1.5f);
        var desk = Object.FindAnyObjectByType<JudgeDesk>();
        Assert.True(((ParticleSystem)Get(desk, "loadedHitFX")).isPlaying);
        Assert.Equal(1, RuntimeManager.Parameters("event:/SFX/Judge/Hammer_Hit_Desk")["HammerLoading"]);
        Assert.True(Of("host").CustomPlayerCameraFPS.GetComponent<Unity.Cinemachine.CinemachineBasicMultiChannelPerlin>().AmplitudeGain > 1);
        // Each remote player gets one hit RPC whose fourth argument is true.
        Assert.All(new[] { "Alice", "Bob" }, p => Assert.Equal(true, input.remotes[p].connection.Rpcs("RpcHammerHit").Single()[3]));
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Alice's player object, on connection 1.
    /// </summary>
    private const string AliceTarget = "Player:Player_[connId=1]";

    [Fact]
    public void J21_the_bailiffs_baton_handcuffs_and_wand_stun_a_player_but_not_the_judge()
    {
        Start(6, ("Alice", 1), ("Bob", 2), ("Carol", 3));
        // Carol, the judge, gives the prosecution the floor, which makes it Alice's turn.
        Type("as Carol PlayerJudge.GiveSpeech PROSECUTOR");
        var alice = Of("Alice");
        var stun = alice.PlayerStun;
        Assert.True(alice.PlayerAttorney.myTurn);
        Pick("Baton");
        // The baton gives a timed speech stun. It mutes Alice, shows her muted mic and ends her
        // turn.
        Use(AliceTarget);
        Assert.Equal(ESTUN_TYPE.ACTION_SPEECH_TIMED, stun.stunData.stunType);
        Assert.True(alice.isMuted && ((ParticleSystem)Get(stun, "hitFx")).isPlaying && ((UnityEngine.UI.Image)Get(Get(stun, "_playerCanvas"), "micMutedImg")).enabled);
        Assert.False(alice.PlayerAttorney.myTurn);
        // The stun counts once for the prosecutor's stat_01 and for the bailiff's stat_02 and
        // stat_12.
        Assert.Equal((1f, 1f, 1f), (Stat(ERole.PROSECUTOR, "stat_01"), Stat(ERole.BAILIFF, "stat_02"), Stat(ERole.BAILIFF, "stat_12")));
        Assert.Contains(input.remotes["Alice"].connection.Rpcs("stunData"), a => ((StunData)a[0]).stunType == ESTUN_TYPE.ACTION_SPEECH_TIMED);
        Type("wait 3");
        Assert.False(alice.isMuted || stun.stunData.stunType != ESTUN_TYPE.NONE);
        // Cancel drops the current tool before the next one is picked.
        Type("press Cancel", "release Cancel");
        Pick("Handcuff");
        Use(AliceTarget);
        // Handcuffs give an action stun and show the cuffs at full scale.
        Assert.Equal((ESTUN_TYPE.ACTION, Vector3.one), (stun.stunData.stunType, ((GameObject)Get(stun, "handcuff")).transform.localScale));
        Use("StunDummy");
        var dummy = Object.FindAnyObjectByType<StunDummy>();
        Assert.True(((GameObject)Get(dummy, "handcuffs")).activeSelf && dummy.GetComponent<Animator>().GetBool("Handcuffed_Bool"));
        Type("press Cancel", "release Cancel");
        Pick("Wand");
        Use("Player:Player_[connId=3]");
        // The wand does nothing to Carol, the judge.
        Assert.Equal(ESTUN_TYPE.NONE, Of("Carol").PlayerStun.stunData.stunType);
        Use(AliceTarget);
        Assert.Equal(ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED, stun.stunData.stunType);
        Type("wait 5");
        // The wand's speech stun is untimed: Alice is still muted after 5 seconds, and a second
        // wand use lifts it.
        Assert.True(alice.isMuted);
        Use(AliceTarget);
        Assert.False(alice.isMuted || stun.stunData.stunType != ESTUN_TYPE.NONE);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void The_gavel_stuns_a_player_three_seconds_or_five_when_charged_and_stuns_the_dummy()
    {
        Start(3, ("Alice", 1), ("Bob", 2));
        var stun = Of("Alice").PlayerStun;
        Pick("JudgeHammer");
        foreach (var (hold, time) in new[] { (0f, 3f), (1.5f, 5f) })
        {
            Use(AliceTarget, hold);
            // The check comes 0.1 s before the end: 0.5 s in Use plus 2.4 s is 2.9 s after release
            // for a plain hit, and 4.9 s for a charged one. Half a second later the stun is over.
            Type("wait " + (time - 0.6f));
            Assert.Equal((ESTUN_TYPE.ACTION_SPEECH_TIMED, hold > 0), (stun.stunData.stunType, stun.stunData.loaded));
            Type("wait 0.5");
            Assert.Equal(ESTUN_TYPE.NONE, stun.stunData.stunType);
        }
        Use("StunDummy", 1.5f);
        var dummy = Object.FindAnyObjectByType<StunDummy>();
        Assert.True(dummy.GetComponent<Animator>().GetBool("Stun_Bool") && ((ParticleSystem)Get(dummy, "loadedPs")).isPlaying);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_a_juror_votes_with_the_buzzer_and_voting_the_same_again_takes_it_back()
    {
        Start(7, ("Alice", 1), ("Bob", 2), ("Carol", 3));
        var buzzers = Object.FindObjectsByType<Buzzer>(FindObjectsSortMode.None).Where(b => b.EmplacementIndex == 7).ToDictionary(b => b.vote);
        // SingleOrDefault gives the enum's default when no buzzer glows, and the second step
        // compares that with NONE.
        ERole Lit() => buzzers.Keys.SingleOrDefault(v => ((Material)Get(buzzers[v], "mat")).IsKeywordEnabled("_EMISSION"));
        // A second press on the same buzzer takes the vote back, and then the defense is chosen.
        foreach (var (buzzer, shown) in new[] { (ERole.PROSECUTOR, ERole.PROSECUTOR), (ERole.PROSECUTOR, ERole.NONE), (ERole.DEFENSE, ERole.DEFENSE) })
        {
            Type($"look Buzzer:{buzzer}_Buzzer", "press Interact", "release Interact", "wait 5.5");
            Assert.Equal((shown, shown), (Of("host").PlayerJuror.CurrentVote, Lit()));
        }
        Assert.Equal(1, ((Renderer)Get(buzzers[ERole.DEFENSE], "flagRenderer")).materials[0].GetInt("_Attorney"));
        // Every remote player receives the three vote changes in order.
        Assert.All(new[] { "Alice", "Bob", "Carol" }, p => Assert.Equal(new object[] { ERole.PROSECUTOR, ERole.NONE, ERole.DEFENSE }, input.remotes[p].connection.Rpcs("currentVote").Select(a => a[0])));
        // The take-back still counts, so the three presses give stat_08 a value of 3.
        Assert.Equal(3, GameManager.instance.stats.Single(s => s.playerData.emplacementIndex == 7).stats.First(s => s.name == "stat_08").value);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J23_a_juror_draws_on_the_slate_every_client_gets_the_picture_and_shows_it_until_stunned()
    {
        Start(7, ("Alice", 1), ("Bob", 2), ("Carol", 3));
        var slate = Object.FindObjectsByType<Slate>(FindObjectsSortMode.None).Single(s => s.EmplacementIndex == 7);
        var canvas = Object.FindAnyObjectByType<SlateUICanvas>().GetComponent<Canvas>();
        Pick("Slate");
        Assert.True(canvas.enabled);
        // A stroke from x -20 to 20 with the first color and second size.
        Type("call ColorTool:SlateDraw_Color_1 OnPointerDown", "call SizeTool:SlateDraw_Size_2 OnPointerDown", "mouse -20 0 down", "mouse 20 0 down", "mouse 20 0 up");
        var drawn = (Texture2D)Get(slate, "generatedTex");
        // From the centre (128,128), the stroke covers 8 pixels above but not 12.
        Assert.Equal((Color.red, Color.red, Color.white), (drawn.GetPixel(128, 128), drawn.GetPixel(128, 136), drawn.GetPixel(128, 140)));
        Type("press Cancel", "release Cancel", "wait 0.5");
        Assert.False(canvas.enabled);
        var shown = (Texture2D)((Renderer)Get(slate, "drawRenderer")).materials[0].GetTexture("_BaseMap");
        // The slate's own material shows the 256-pixel picture once the canvas closes.
        Assert.Equal((256, Color.red), (shown.width, shown.GetPixel(128, 128)));
        // Each remote player gets exactly one picture, with the same PNG bytes.
        Assert.All(new[] { "Alice", "Bob", "Carol" }, p => Assert.Equal(drawn.EncodeToPNG(), ((TextureStruct)input.remotes[p].connection.Rpcs("RpcSlateTextureReceived").Single()[0]).pngTex));
        Pick("Slate");
        Type("call ClearTool:SlateDraw_Clear OnPointerDown");
        Assert.Equal(Color.white, drawn.GetPixel(128, 128));
        Type("press Show", "wait 1");
        // Show moves the slate onto the juror's show point.
        Assert.Equal((Of("host").PlayerJuror.ShowTr, Of("host").PlayerJuror.ShowTr.position), (slate.transform.parent, slate.transform.position));
        // Carol, as judge, sends the stun command for the juror at seat 7.
        input.remotes["Carol"].connection.SendCommand(Of("Carol").Stunner, "CmdStunPlayer", ERole.JURORS, 7, false, ESTUN_TYPE.ACTION_SPEECH_TIMED, ERole.JUDGE);
        Type("wait 1");
        // The stun puts the slate back on its rest and takes away the Interact action.
        Assert.Equal("SlateRest", slate.transform.parent.name);
        Assert.True(Of("host").IsStunned && ((UnityEngine.UI.Image)Get(GameUI.instance, "stunTimer")).enabled);
        Assert.Null(UnityEngine.InputSystem.InputAction.Find("Interact"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void The_server_passes_on_only_a_png_of_at_most_256_pixels_from_a_slate()
    {
        Start(7, ("Alice", 1), ("Bob", 2), ("Carol", 3));
        var slate = Object.FindObjectsByType<Slate>(FindObjectsSortMode.None).Single(s => s.EmplacementIndex == 7);
        // Of the four payloads only the last holds a PNG whose real size is the stated 256: zero
        // bytes, a 300-pixel PNG claimed as 256, the same claimed as 300, then a real 256.
        var big = new Texture2D(300, 300).EncodeToPNG();
        var small = new Texture2D(256, 256).EncodeToPNG();
        foreach (var (size, png) in new[] { (256, new byte[64]), (256, big), (300, big), (256, small) })
            typeof(Slate).GetMethod("CmdSendSlateTextureMessage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(slate, new object[] { new TextureStruct { width = size, height = size, pngTex = png } });
        // Single shows that exactly one payload was passed on.
        Assert.Equal(small, ((TextureStruct)input.remotes["Alice"].connection.Rpcs("RpcSlateTextureReceived").Single()[0]).pngTex);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J24_the_bailiff_picks_up_and_drops_each_tool_and_pets_the_dog_that_looks_at_him()
    {
        Start(6, ("Alice", 1), ("Bob", 2), ("Carol", 3));
        var bailiff = Of("host").PlayerBailiff;
        foreach (var (prop, model) in new[] { ("Baton", "baton"), ("Handcuff", "cuffs"), ("Wand", "wand") })
        {
            Pick(prop);
            // Picking a tool shows its model at full scale, and Cancel shrinks it to zero.
            Assert.Equal(Vector3.one, ((GameObject)Get(bailiff, model)).transform.localScale);
            Type("press Cancel", "release Cancel", "wait 0.5");
            Assert.Equal(Vector3.zero, ((GameObject)Get(bailiff, model)).transform.localScale);
        }
        // Each pick and drop sends one status RPC, six in all, flattened here into one string.
        Assert.All(new[] { "Alice", "Bob", "Carol" }, p => Assert.Equal("True BATON False BATON True HANDCUFF False HANDCUFF True WAND False WAND", string.Join(" ", input.remotes[p].connection.Rpcs("RpcChangeToolStatus").SelectMany(a => a))));
        var dog = Object.FindAnyObjectByType<Dog>();
        var aim = (UnityEngine.Animations.Rigging.MultiAimConstraint)Get(dog, "multiAimConstraint");
        Type("look Dog", "wait 1.5");
        // Looked at for 1.5 s, the dog turns its head fully to the player.
        Assert.Equal((1f, 1f), (dog.targetRigWeight, aim.weight));
        Type("press Interact", "wait 1");
        // Petting takes away the Interact action and plays the pet sound, and after release
        // nothing is held.
        Assert.Null(UnityEngine.InputSystem.InputAction.Find("Interact"));
        Assert.Contains("event:/SFX/Bailiff/Dog_Petted", RuntimeManager.Played);
        Type("wait 1", "release Interact");
        Assert.Null(Of("host").PlayerInteraction.currentInteraction);
        Type("look Wand", "wait 1.5");
        // Looking away at the wand brings both weights back to 0.
        Assert.Equal((0f, 0f), (dog.targetRigWeight, aim.weight));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
