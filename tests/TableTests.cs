using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static SceneKit;

// The props at each seat and the player's own means: the typewriter, paper balls, notepad, rule book, camera, voice and emotes.
public class TableTests : Trial
{
    private void Journalist() => Start(5, ("Alice", 1), ("Bob", 2), ("Carol", 3));

    private static T Ui<T>() where T : Object => Object.FindAnyObjectByType<T>(FindObjectsInactive.Include);

    private static bool Shown<T>() where T : Component => Ui<T>().GetComponent<Canvas>().enabled;

    private static string Text(object holder, string field) => ((TMP_Text)Get(holder, field)).text;

    private float Stat(string role, string name) => GameManager.instance.stats.First(s => s.playerData.role.ToString() == role).stats.First(s => s.name == name).value;

    private void Use(string prop) => Type("look " + prop, "press Interact", "release Interact", "wait 1");

    [Fact]
    public void J25_the_journalist_publishes_an_article_onto_every_board()
    {
        Journalist();
        Use("Typewritter");
        Assert.True(Shown<ArticleCreationUICanvas>());
        Type("call TMP_InputField:titleInput set_text Judge_Sleeps_In_Court", "call ArticleCreationUICanvas Publish", "wait 3");
        Assert.False(Shown<ArticleCreationUICanvas>());
        Assert.Equal("Judge Sleeps In Court", Text(((BoardNewsUI[])Get(Ui<BoardUI>(), "news"))[0], "articleTitleTxt"));
        Assert.Equal("Judge Sleeps In Court", Text(Ui<ArticlePopUpCanvas>(), "articleTitleTxt"));
        Assert.True(Shown<ArticlePopUpCanvas>());
        Assert.Equal("1/3", Text(Ui<ArticleCreationUICanvas>(), "publishedCountText"));
        Assert.Equal(1, Stat("JOURNALIST", "stat_07"));
        Assert.All(new[] { "Alice", "Bob" }, p => Assert.Equal("Judge Sleeps In Court", input.remotes[p].connection.Rpcs("RpcPublish").Single()[0]));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J26_a_paper_ball_folded_into_a_plane_hits_a_player_on_every_client_and_is_used_up()
    {
        Journalist();
        Use("Projectile");
        var plane = (Projectile)Of("host").PlayerInteraction.currentInteraction;
        Type("value Select 0 1", "value Select 0 0", "wait 0.5");
        Assert.True(plane.transform.Find("Plane").gameObject.activeSelf);
        Type("look Player:" + Of("Alice").name.Replace(' ', '_'), "press Use", "release Use", "wait 2");
        Assert.Contains("event:/SFX/Paper_Ball/Hit", FMODUnity.RuntimeManager.Played);
        Assert.All(new[] { "Alice", "Bob", "Carol" }, p => Assert.Equal(Of("Alice").GetComponent<PlayerCollision>(), input.remotes[p].connection.received.Single(r => r.name == "RpcHit").target));
        Assert.Equal(1, Stat("JOURNALIST", "stat_04"));
        Assert.Equal(2, Object.FindObjectsByType<Projectile>(FindObjectsSortMode.None).Count(p => !p.Used));
        Type("look Projectile", "press Interact", "release Interact");
        Assert.Null(Of("host").PlayerInteraction.currentInteraction);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J27_the_notepad_keeps_the_notes_and_counts_them_and_the_rule_book_opens_and_closes()
    {
        Journalist();
        Use("NotePad:Journalist_NotePad");
        Assert.True(Shown<NotePadUI>());
        Type("call TMP_InputField:notePadInputField set_text the_butler_lies", "press Cancel", "release Cancel", "wait 1");
        Assert.False(Shown<NotePadUI>());
        Assert.Equal("the butler lies", Text(GameObject.Find("Journalist_NotePad").GetComponent<NotePad>(), "wsNotePadText"));
        Assert.Equal(15, Stat("JOURNALIST", "stat_16"));
        Use("RuleBook:Journalist_RuleBook");
        Assert.True(Shown<RuleBookUI>());
        Type("press Cancel", "release Cancel", "wait 1");
        Assert.False(Shown<RuleBookUI>());
        Assert.Empty(EngineLoop.Exceptions);
    }
}
