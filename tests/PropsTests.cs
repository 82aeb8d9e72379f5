using System.Linq;
using FMODUnity;
using UnityEngine;
using Xunit;
using static SceneKit;

// The props: the gavel, stuns, the jurors' buzzers and slates, the bailiff's tools and the dog.
public class PropsTests : Trial
{
    private void Use(string target, float hold = 0) => Type("look " + target, "press Use", "wait " + hold, "release Use", "wait 0.5");

    private void Pick(string prop) => Type("look " + prop, "press Interact", "release Interact", "wait 1");

    [Fact]
    public void J20_the_judge_chooses_the_gavels_mode_charges_it_and_strikes_the_desk()
    {
        Start(3, ("Alice", 1), ("Bob", 2));
        Pick("JudgeHammer");
        var hammer = Of("host").PlayerJudge.Hammer;
        Assert.Same(hammer, Of("host").PlayerInteraction.currentInteraction);
        var tip = (TMPro.TMP_Text)Get(GameUI.instance, "toolTipContent");
        Type("value Select 0 1", "wait 0.5");
        Assert.Equal((EHammerType.Witness, "Strike a desk to call that side's witness to the stand."), (hammer.HammerType, tip.text));
        Assert.Equal(0.35f, ((Material)Get(hammer, "hammerMat")).mainTextureOffset.y);
        Assert.False((bool)Get(Object.FindAnyObjectByType<DeskTrapDoor>(), "isVerdict"));
        Type("value Select 0 1", "wait 0.5");
        Assert.Equal((EHammerType.Decide, "Strike a desk to render the verdict for that side."), (hammer.HammerType, tip.text));
        Assert.True((bool)Get(Object.FindAnyObjectByType<DeskTrapDoor>(), "isVerdict"));
        Use("JudgeDesk", 1.5f);
        var desk = Object.FindAnyObjectByType<JudgeDesk>();
        Assert.True(((ParticleSystem)Get(desk, "loadedHitFX")).isPlaying);
        Assert.Equal(1, RuntimeManager.Parameters("event:/SFX/Judge/Hammer_Hit_Desk")["HammerLoading"]);
        Assert.True(Of("host").CustomPlayerCameraFPS.GetComponent<Unity.Cinemachine.CinemachineBasicMultiChannelPerlin>().AmplitudeGain > 1);
        Assert.All(new[] { "Alice", "Bob" }, p => Assert.Equal(true, input.remotes[p].connection.Rpcs("RpcHammerHit").Single()[3]));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
