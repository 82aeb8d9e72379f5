using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class Scratch : Play
{
    readonly ITestOutputHelper o; public Scratch(ITestOutputHelper o) => this.o = o;
    [Fact]
    public void Debug()
    {
        foreach (var l in System.IO.File.ReadAllLines("/tmp/j17.txt").Take(15)) Type(l);
        var h = Object.FindAnyObjectByType<JudgeHammer>();
        o.WriteLine($"hammer {h} owned {h?.isOwned} pos {h?.transform.position} cur {Player.LocalPlayer.PlayerInteraction.currentInteraction}");
        var cam = Camera.main; o.WriteLine($"cam {cam.transform.position} {cam.transform.forward} fps {Player.LocalPlayer.CustomPlayerCameraFPS.transform.position}");
        Type("wait 1", "look JudgeButton:PROSECUTOR_Button", "wait 0.1");
        var ray = Player.LocalPlayer.Controls.GetRayFromScreenCenterPosition(false);
        foreach (var hit in Physics.RaycastAll(ray.origin, ray.direction)) o.WriteLine($"hit {hit.collider.name} {hit.distance}");
        var b = Object.FindObjectsByType<JudgeButton>(FindObjectsSortMode.None).First(x => x.name.StartsWith("PROS"));
        o.WriteLine($"button owned {b.isOwned} desk {Object.FindAnyObjectByType<JudgeDesk>().isOwned} used {SceneKit.Get(h, "_used")}");
        Type("press Use"); o.WriteLine($"used {SceneKit.Get(h, "_used")} beingUsed {SceneKit.Get(Player.LocalPlayer.PlayerInteraction, "beingUsed")} hasInteracted {Player.LocalPlayer.PlayerInteraction.HasInteracted}");
        Type("release Use", "wait 1");
        o.WriteLine($"tool {SceneKit.Get(h, "_toolInteractable")} turn {Player.LocalPlayer.playerRole}");
        o.WriteLine($"cur {Player.LocalPlayer.PlayerInteraction.currentInteraction} ex {string.Join("\n", EngineLoop.Exceptions)}");
    }
}
