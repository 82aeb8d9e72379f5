// The start: builds the three courts (one layout; the map type only chooses the music): the seats, the props the players use, the game UI and its screens.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the court scene from code. Seat rigs come first and are kept by name, then the props of
/// each seat, the judge's and bailiff's gear, the witness bot, the accused and the floor. The game
/// UI is built last and Complete finishes the scene.
/// </summary>
public static class CourtScene
{
    /// <summary>
    /// Each seat row holds the name used for its rig and prop objects, its role, its emplacement
    /// index (1 to 9) and its position. Yaw is in degrees about Y; the Judge at yaw 180 faces -Z,
    /// toward the counsel at z = 3. The three jury rows share JURORS with indices 7, 8 and 9.
    /// </summary>
    private static readonly (string name, ERole role, int index, Vector3 position, float yaw)[] seats =
    {
        ("Prosecutor", ERole.PROSECUTOR, 1, new Vector3(-3, 0, 3), 0),
        ("Defense", ERole.DEFENSE, 2, new Vector3(3, 0, 3), 0),
        ("Judge", ERole.JUDGE, 3, new Vector3(0, 1, 10), 180),
        ("Witness_Chair", ERole.WITNESS, 4, new Vector3(7, 0, 9), 270),
        ("Journalist", ERole.JOURNALIST, 5, new Vector3(0, 0, -3), 0),
        ("Bailiff", ERole.BAILIFF, 6, new Vector3(-5, 0, 9), 135),
        ("Jury_1", ERole.JURORS, 7, new Vector3(-8, 0, 4), 90),
        ("Jury_2", ERole.JURORS, 8, new Vector3(-8, 0, 7), 90),
        ("Jury_3", ERole.JURORS, 9, new Vector3(-8, 0, 10), 90),
    };

    public static void Build(Scene scene)
    {
        // Later steps look seats up here by name, so the seat loop must run first.
        var at = new Dictionary<string, GameObject>();
        foreach (var s in seats)
        {
            // The Puppet_Rig_ prefix is what Describe matches against player positions.
            var seat = at[s.name] = Obj("Puppet_Rig_" + s.name);
            seat.transform.SetPositionAndRotation(s.position, Quaternion.Euler(0, s.yaw, 0));
            // Prop places things in seat space: NotePad 1.2 to the left, RuleBook 1.2 to the
            // right.
            Prop<NotePad>(s.name + "_NotePad", seat, -1.2f).Set("_role", s.role).Set("emplacementIndex", s.index);
            Prop<RuleBook>(s.name + "_RuleBook", seat, 1.2f).Set("_role", s.role);
            var spawner = Networked<PaperBallSpawner>("PaperBallSpawner", seat);
            (spawner.role, spawner.emplacementIndex) = (s.role, s.index);
            // Two projectile entries, both the PaperBall prefab, and two slots at x 0.6 and 0.8.
            // The slots are children of the spawner, so those positions are relative to it.
            spawner.Set("projectilePrefab", new List<GameObject> { Prefabs.PaperBall, Prefabs.PaperBall }).Set("trs", new[] { 0.6f, 0.8f }.Select(x => Slot(spawner, x)).ToList());
        }
        // Only the prosecutor and defense seats get a file, a bell and a beacon.
        foreach (var (side, role) in new[] { ("Prosecutor", ERole.PROSECUTOR), ("Defense", ERole.DEFENSE) })
        {
            var seat = at[side];
            Prop<EvidenceFile>(side + "_File", seat, 0).Set("_role", role);
            Prop<TurnBell>(side + "_Bell", seat, 0.4f).role = role;
            Networked<Sirene>(side + "_Beacon", seat).Hidden("turnGo", "muteGo").role = role;
            Obj("Bird_" + side, seat);
        }
        Obj("Bird_Witness_Chair", at["Witness_Chair"]);
        Obj("Bird_Journalist", at["Journalist"]);
        string[] sides = { "Left", "Middle", "Right" };
        // i runs 0 to 2 and maps to Jury_1 to Jury_3 and to Left, Middle, Right.
        for (int i = 0; i < 3; i++)
        {
            var seat = at["Jury_" + (i + 1)];
            Obj("Bird_Juror_" + sides[i], seat);
            Obj("CR_02_JuryChair_" + sides[i], seat);
            // emplacementIndex 7 + i gives 7, 8, 9, matching the jury rows in seats.
            var slate = Prop<Slate>("Slate", seat, 0).Set("_role", ERole.JURORS).Set("emplacementIndex", 7 + i).Set("drawRenderer", Obj("Drawing", seat, typeof(MeshRenderer)).GetComponent<Renderer>());
            var rest = Obj("SlateRest", seat).transform;
            // Slate and rest share the seat as parent, so copying localPosition puts the rest
            // exactly where the slate starts.
            rest.localPosition = slate.transform.localPosition;
            slate.Set("deskTr", rest).Set("showingSpeed", 4f);
            // The buzzer holder gets its own NetworkIdentity first. Prop then finds that identity
            // in the parent, so each Buzzer is added plainly instead of getting an identity of its
            // own.
            var buzzers = Animated(Obj("Buzzer", seat).Add<NetworkIdentity>().gameObject);
            foreach (var (vote, x) in new[] { (ERole.PROSECUTOR, -0.4f), (ERole.DEFENSE, 0.4f) })
                Prop<Buzzer>(vote + "_Buzzer", buzzers, x).Set("emplacementIndex", 7 + i).vote = vote;
        }

        var judge = at["Judge"];
        var desk = Prop<JudgeDesk>("JudgeDesk", judge, 0);
        // Shake settings for the desk, written field by field by name.
        foreach (var (shake, v) in new[] { ("startingIntensity", 1f), ("maxStartingIntensity", 3f), ("frequencyGain", 1f), ("maxFrequencyGain", 2f), ("totalTime", 0.5f), ("maxTotalTime", 1f) }) desk.Set(shake, v);
        foreach (var (role, x) in new[] { (ERole.PROSECUTOR, -0.6f), (ERole.DEFENSE, 0.6f) })
            Animated(Prop<JudgeButton>(role + "_Button", desk, x).Set("role", role).gameObject);
        Obj("TR_Hammer", judge).transform.localPosition = new Vector3(0.3f, 0.9f, 0.6f);
        // Same point as a Prop at x 0: height 0.9, forward 0.6.
        Obj("Tr_Hammer_Desk_Hit", judge).transform.localPosition = new Vector3(0, 0.9f, 0.6f);
        Animated(Networked<DeskTrapDoor>("DeskTrapDoor", judge).gameObject);
        Prop<TwitchPollIInteractable>("TwitchPoll", judge, -0.8f);

        var bailiff = at["Bailiff"];
        Prop<Baton>("Baton", bailiff, -0.8f);
        Prop<Handcuff>("Handcuff", bailiff, -0.4f);
        Prop<Wand>("Wand", bailiff, 0);
        var dog = Prop<Dog>("Dog", bailiff, 0.4f).Set("animationCurve", AnimationCurve.Linear(0, 0, 1, 1));
        dog.gameObject.Add<Animator>();
        // Set after Prop, so the dog ends up 0.5 below its seat origin instead of at desk height.
        dog.transform.localPosition = new Vector3(0.4f, -0.5f, 0.6f);
        Prop<StunDummy>("StunDummy", bailiff, 0.8f).gameObject.Add<Animator>();
        Prop<Typewritter>("Typewritter", at["Journalist"], 0).Set("_role", ERole.JOURNALIST);

        var stand = Obj("Puppet_Rig_Witness_Stand");
        // The stand uses the witness chair's yaw of 270, two units closer to the middle.
        stand.transform.SetPositionAndRotation(new Vector3(5, 0, 7), Quaternion.Euler(0, 270, 0));
        var smoke = Add<ParticleSystem>("SmokeHide", stand);
        var bot = Add<WitnessBot>("WitnessBot");
        bot.Set("chair", Obj("Chair", at["Witness_Chair"])).Set("witnessObj", at["Witness_Chair"]).Set("standTr", stand.transform)
            .Set("animator", bot.gameObject.Add<Animator>()).Set("smokeHide", smoke).Set("witnessSign", Prefabs.Sign(bot.gameObject));
        // Wired while active, then turned off; Find still reaches it because it includes inactive
        // objects.
        bot.gameObject.SetActive(false);

        var accused = Networked<AccusedFaces>("Accused", null);
        accused.transform.position = new Vector3(0, 0, 6);
        accused.Set("photoRenderer", Obj("Photo", accused, typeof(MeshRenderer)).GetComponent<Renderer>()).Set("headRenderer", Obj("Head", accused, typeof(MeshRenderer)).GetComponent<Renderer>())
            .Set("headTextures", Enumerable.Range(0, 3).Select(_ => (Texture)new Texture2D(1, 1)).ToList());
        accused.gameObject.Add<AccusedIK>();
        Obj("PaperBallBin");
        var floor = Obj("Floor", null, typeof(BoxCollider));
        floor.tag = "GROUND";
        floor.transform.position = new Vector3(0, -1.5f, 0);
        // A 60 by 1 by 60 box centred at y -1.5 spans x from -30 to 30, with its top face at -1.
        floor.GetComponent<BoxCollider>().size = new Vector3(60, 1, 60);

        // The UI comes before Complete so that Complete can see its screens.
        GameUI();
        Complete(scene);
    }

    // The game UI: every screen is the scene's only one of its type, so Complete hands them to GameUI.
    private static void GameUI()
    {
        var ui = Add<GameUI>("GameUI");
        ui.gameObject.Add<ContextTutorial>();
        ui.gameObject.Add<TwitchChatVotes>();
        var tips = Obj("toolTipsObject", ui, typeof(Canvas), typeof(CanvasGroup));
        // The tooltip canvas starts hidden.
        tips.SetActive(false);
        ui.Set("toolTipTime", 3f).Set("waitingProcCanvas", Canvas<Canvas>("WaitingCanvas", ui))
            .Set("toolTipsObject", tips).Set("tipsHolder", tips.GetComponent<CanvasGroup>()).Set("toolTipContent", Add<TextMeshProUGUI>("toolTipContent", tips));
        foreach (var type in new[] { typeof(ChargePopUp), typeof(TwitchPollUI), typeof(TwitchVerdictUI), typeof(CreateTwitchPollUI), typeof(NotePadUI), typeof(ResultCanvasUI), typeof(WitnessNotificationUI), typeof(WitnessCanvas) })
            Canvas<Canvas>(type.Name, ui, type);
        // Result looks up the ResultCanvasUI made in the loop above, so it must come after it.
        Result(ui);
        Canvas<LobbyBackgroundUI>("Background", ui, typeof(Animator));
        // The three pages are made under ui, not under the rule book canvas.
        Canvas<RuleBookUI>("RuleBookUI", ui).Set("pages", Enumerable.Range(1, 3).Select(i => Obj("Page " + i, ui)).ToArray());

        var charge = Canvas<ChargeUI>("ChargeUI", ui);
        var send = Add<Button>("Send", charge);
        send.onClick.AddListener(charge.SendAccusation);
        // The same Send button is both clicked and stored as validateChages.
        charge.Set("validateChages", send);
        Add<Button>("Picture", charge).onClick.AddListener(charge.LoadTexture);

        var hand = Canvas<HandUI>("HandUI", ui);
        var holder = Obj("Cards", hand);
        var spline = hand.gameObject.Add<SplineContainer>();
        // Two knots at x -400 and 400 give the spline the cards are laid along.
        spline.Spline.Add(new BezierKnot(new Vector3(-400, 0, 0)));
        spline.Spline.Add(new BezierKnot(new Vector3(400, 0, 0)));
        hand.Set("cardHolder", holder).Set("splineContainer", spline)
            .Set("cards", Enumerable.Range(0, 10).Select(i => Add<HandCardUI>("Card " + i, holder)).ToList())
            .Set("cardCounterSprites", Enumerable.Range(0, 6).Select(i => new Sprite { name = i + "/5" }).ToList());

        var board = Add<BoardUI>("BoardUI", ui);
        var boardCanvas = Canvas<Canvas>("BoardCanvas", board);
        var news = Enumerable.Range(0, 3).Select(i => Add<BoardNewsUI>("News " + i, boardCanvas)).ToArray();
        // All three news entries start hidden.
        Array.ForEach(news, n => n.gameObject.SetActive(false));
        board.Set("boardCanvas", boardCanvas).Set("news", news).Set("gameDurationTxt", Add<TextMeshProUGUI>("GameDuration", boardCanvas));
        foreach (var role in new[] { ERole.PROSECUTOR, ERole.DEFENSE })
        {
            // Each side gets five slots, named from the enum, such as "PROSECUTOR Proof 0".
            board.Set(role == ERole.PROSECUTOR ? "prosecutorProofs" : "defenseProofs", Enumerable.Range(0, 5).Select(i =>
            {
                var slot = Add<ProofBoardUI>(role + " Proof " + i, boardCanvas).Set("playerRole", role).Hidden("proofContent", "_rejected", "_hover");
                // Clicking a slot toggles its rejected state.
                slot.gameObject.Add<Button>().onClick.AddListener(slot.ToggleRejected);
                return slot;
            }).ToList());
        }
        Add<ProofNotificationUI>("ProofNotificationUI", ui).Set("morphImage", Obj("Morph", ui, typeof(Image), typeof(Animator)).GetComponent<Image>());
        Canvas<ArticlePopUpCanvas>("ArticlePopUpCanvas", ui).Set("breakingNewsLogo", Obj("BreakingNews", ui, typeof(Image), typeof(Animator)).GetComponent<Image>());
        Canvas<SlateUICanvas>("SlateUICanvas", ui).Set("drawUI", Draw("SlateDraw", ui));
        Canvas<ArticleCreationUICanvas>("ArticleCreationUICanvas", ui).Set("pageDrawUI", Draw("PageDraw", ui));

        // One sprite per name in WitnessRefs; this one list is passed to every witness screen.
        var pictures = Prefabs.WitnessRefs.Select(r => new Sprite { name = r }).ToList();
        Add<WitnessBoardUi>("WitnessBoardUi", board).Set("witnessPictures", pictures);
        Add<WitnessEvidenceUI>("WitnessEvidenceUI", hand).Set("witnessPictures", pictures);
        Add<WitnessChargesUI>("WitnessChargesUI", ui);
        // Finds the notification and canvas screens made in the loop above, inactive ones
        // included.
        foreach (var screen in ui.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m is WitnessNotificationUI or WitnessCanvas)) screen.Set("witnessPictures", pictures);
        ui.emotes = Enumerable.Range(0, 10).Select(i => Add<WheelUIButton>("Emote " + i, ui)).ToArray();
        // Each emote button's index equals its place in the array.
        for (int i = 0; i < ui.emotes.Length; i++) ui.emotes[i].index = i;
    }

    // The verdict: its confirmation, the result screen with its play again and leave buttons, the stat rows and highlight cards.
    private static void Result(GameUI ui)
    {
        ui.Set("confirmationCanvas", Canvas<Canvas>("ConfirmationCanvas", ui));
        var result = ui.GetComponentInChildren<ResultCanvasUI>(true);
        var again = MenuScene.Button("PlayAgain", result, result.PlayAgain);
        // Play again starts non-interactable.
        again.interactable = false;
        // leave stores the button's GameObject, not the Button itself.
        result.Set("playAgain", again).Set("leave", MenuScene.Button("Leave", result, result.LeaveLobby).gameObject).Set("gameStatPrefab", Prefabs.GameStatRow).Set("highlightPrefab", Prefabs.StatCard)
            .Hidden("leave", "guiltyText", "notGuiltyText", "prisonnerGroup", "statsGo");
    }

    // A drawing pad: the drawing, the pen, the eraser, the clear button, colours and brush sizes.
    private static DrawUI Draw(string name, Component parent)
    {
        var go = Obj(name, parent, typeof(RectTransform), typeof(Draw), typeof(DrawUI));
        return go.GetComponent<DrawUI>().Set("_draw", go.GetComponent<Draw>()).Set("pen", Add<BaseTool>(name + " Pen", go)).Set("eraser", Add<BaseTool>(name + " Eraser", go).Set("isEraser", true)).Set("clear", Add<ClearTool>(name + " Clear", go))
            .Set("colorTools", new[] { Color.black, Color.red, Color.blue }.Select((c, i) => Add<ColorTool>(name + " Color " + i, go).Set("color", c)).ToList())
            .Set("sizeTools", Enumerable.Range(0, 3).Select(i => Add<SizeTool>(name + " Size " + i, go).Set("size", 2 << i)).ToList());
    }

    // A prop a player looks at to use: in front of its seat, with a collider and a hover outline; a networked one has its identity.
    private static T Prop<T>(string name, UnityEngine.Object parent, float x) where T : Component
    {
        var go = Obj(name, parent, typeof(BoxCollider), typeof(Outline), typeof(MeshRenderer));
        // Seat-space layout: x across, height 0.9, 0.6 forward, with a 0.3 box collider.
        go.transform.localPosition = new Vector3(x, 0.9f, 0.6f);
        go.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
        // A network behaviour gets its own identity only when neither the object nor any parent
        // has one; every other component is added plainly.
        return typeof(NetworkBehaviour).IsAssignableFrom(typeof(T)) && !go.GetComponentInParent<NetworkIdentity>() ? SceneKit.Networked<T>(go) : go.Add<T>();
    }

    private static Transform Slot(Component parent, float x)
    {
        var slot = Obj("Slot", parent).transform;
        // Sits 0.3 forward, closer to the seat than props at 0.6.
        slot.localPosition = new Vector3(x, 0.9f, 0.3f);
        return slot;
    }

    private static T Networked<T>(string name, UnityEngine.Object parent) where T : Component => SceneKit.Networked<T>(Obj(name, parent));
}

public static partial class Prefabs
{
    // A player's row of end stats: speaking time, emotes, witness calls, paper balls, stuns taken.
    public static GameObject GameStatRow => Get("GameStatUI", go =>
    {
        var row = go.Add<GameStatUI>();
        // Each of the five lists gets one entry whose text and best image are named after its stat
        // key.
        foreach (var (list, stat) in new[] { ("_speakingTimeUI", "stat_00"), ("_emoteCastCountUI", "stat_18"), ("_witnessCallsUI", "stat_05"), ("_paperBallCountUI", "stat_04"), ("_stunCountUI", "stat_01") })
            row.Set(list, new List<StatArrayUI> { new StatArrayUI { name = stat, count = Add<TextMeshProUGUI>(stat, go), higherImg = Add<Image>(stat + " best", go) } });
    });

    public static GameObject StatCard => Get("StatCard", go => go.Add<StatCard>());

    // A paper ball that folds into a plane: the ball falls, the plane glides.
    public static GameObject PaperBall => Get("PaperBall", go =>
    {
        // The ball and plane children both drive this one root rigidbody.
        var rb = SceneKit.Networked<Rigidbody>(go);
        go.Add<BoxCollider>().size = Vector3.one * 0.2f;
        go.Add<Outline>();
        var ball = Obj("Ball", go);
        ball.Add<PaperBallPhysics>().Set("_rb", rb).Set("forwardForce", 300f);
        var plane = Obj("Plane", go);
        plane.Add<PaperPlanePhysics>().Set("_rb", rb).Set("forwardForce", 500f);
        // Projectile lists the ball first, and the plane starts inactive.
        plane.SetActive(false);
        go.Add<Projectile>().Set("projectiles", new List<GameObject> { ball, plane }).Set("holdingOffset", new Vector3(0, 0, 0.8f));
    });

    // A witness's sign: its picture is one of the witnesses' atlas, on the second and third of its three materials.
    public static WitnessSign Sign(GameObject parent)
    {
        var sign = Obj("WitnessSign", parent, typeof(MeshRenderer));
        // Three materials go on the sign renderer.
        sign.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material(), new Material() };
        return sign.Add<WitnessSign>().Set("witnessNames", WitnessRefs.ToList());
    }

    public static GameObject JudgeHammer => Get("JudgeHammer", go =>
    {
        go.Add<NetworkIdentity>().gameObject.Add<NetworkTransformReliable>().gameObject.Add<JudgeHammer>();
        var mesh = Obj("Mesh", go, typeof(MeshRenderer), typeof(Outline), typeof(BoxCollider));
        mesh.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
        // The hammer mesh gets two materials, a 0.3 collider and an outline, in a child under the
        // networked root.
        mesh.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material() };
    });
}
