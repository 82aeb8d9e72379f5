/*
 * Drives the in-game interface on the local client by forwarding calls to serialized panel
 * components and to the local Player, reached through the static instance set in Awake. A game
 * starts with GameInitialized: the prosecutor stays on the charge screen, while the other listed
 * roles run TransitionToGameCo. That coroutine plays the background animation, hands back
 * controls, loads tips and initialises the board, then shows the waiting canvas, which
 * AccusationSent later hides. The stun gauge and tooltips run in coroutines whose handles are
 * stored, so a new request stops the old one first. When a judgement is rendered, the result
 * canvas is shown, board and witness state are reset, and persisted end-of-game counters are
 * updated to unlock achievements.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static Extentions;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Mirror;

public class GameUI : MonoBehaviour
{

    /// <summary>
    /// Static handle assigned in Awake; if several GameUI objects wake, the last one assigned wins.
    /// </summary>
    public static GameUI instance;

    [Header("Map")]
    private EMAP_TYPE MAP_TYPE;

    [Header("Background")]
    [SerializeField] private LobbyBackgroundUI bgUi;

    [Header("Charges")]
    [SerializeField] private ChargeUI chargeUI;
    [SerializeField] private ChargePopUp chargePopUp;

    [Header("Additional")]
    [SerializeField] private Canvas additionnalCanvas;
    [SerializeField] private Canvas waitingProcCanvas;

    [Header("Proof")]
    [SerializeField] private HandUI hand;
    [SerializeField] private ProofNotificationUI proofNotificationUI;
    [SerializeField] private BoardUI boardUI;

    [Header("Witness")]
    [SerializeField] private WitnessEvidenceUI witnessEvidenceUI;
    [SerializeField] private WitnessBoardUi witnessBoardUI;
    [SerializeField] private WitnessNotificationUI witnessNotificationUI;
    [SerializeField] private WitnessChargesUI witnessChargesUI;
    [SerializeField] private WitnessCanvas witnessCanvas;

    [Header("RuleBook")]
    [SerializeField] private RuleBookUI ruleBook;

    [Header("Twitch")]
    [SerializeField] private TwitchPollUI twitchPollUI;
    [SerializeField] private TwitchVerdictUI twitchVerdictUI;
    [SerializeField] private CreateTwitchPollUI createPollUI;

    [Header("Notepad")]
    [SerializeField] private NotePadUI notePadCanvas;

    [Header("Slate")]
    [SerializeField] private SlateUICanvas slateCanvas;

    [Header("Articles")]
    [SerializeField] private ArticleCreationUICanvas articleCreationCanvas;
    [SerializeField] private ArticlePopUpCanvas articlePopUpCanvas;

    [Header("Judgment Confirm")]
    [SerializeField] private Canvas confirmationCanvas;
    /// <summary>
    /// Verdict kept between ShowJudgmentConfirmation and ConfirmJudgement, so confirming sends
    /// whichever verdict was shown last.
    /// </summary>
    bool guilty;

    [Header("Result")]
    [SerializeField] private ResultCanvasUI resultCanvasUI;

    [Header("Emote")]
    [SerializeField] private Canvas emoteWheelCanvas;
    /// <summary>
    /// Scanned by CastSelectedEmote; each button carries its own emote index, which is what gets
    /// cast, not its position in this array.
    /// </summary>
    public WheelUIButton[] emotes;

    [Header("Controls")]
    [SerializeField] private Canvas usableObjectCanvas;
    public Canvas UsableObjectCanvas { get => usableObjectCanvas; }

    [Header("Voice")]
    [SerializeField] private GameObject globalMuteUI;
    [SerializeField] private GameObject locallyMuteUI;

    [SerializeField] private Image stunTimer;
    /// <summary>
    /// Seconds since the current stun gauge started; reset to zero at the start and end of each
    /// ShowStunTimer run.
    /// </summary>
    private float stunnedElapsedTime;
    /// <summary>
    /// Handle of the running stun gauge, so ShowStunDelay can stop it before starting another.
    /// </summary>
    private Coroutine showStunTimerCo;

    [Header("Usable Resume")]
    [SerializeField] private GameObject usableObj;
    [SerializeField] private GameObject notUsableObj;
    [SerializeField] private GameObject emoteObj;
    [SerializeField] private GameObject hammerObj;
    [Header("ToolTips")]
    [SerializeField] private GameObject toolTipsObject;
    [SerializeField] private CanvasGroup tipsHolder;
    [SerializeField] private TMP_Text toolTipContent;
    [SerializeField] private Image toolTipTimer;
    /// <summary>
    /// Seconds an override tooltip stays up; with zero or less the countdown loop is skipped and
    /// the tooltip fades out at once.
    /// </summary>
    [SerializeField] private float toolTipTime;
    [SerializeField, ReadOnly] private float toolTipElapsedTime;

    /// <summary>
    /// Tooltip currently displayed, or null; an override tooltip stored here blocks non-override
    /// tooltips and HideToolTip until its countdown clears it.
    /// </summary>
    [SerializeField, ReadOnly] private Tooltip currentToolTip;
    private Coroutine toolTipCo;
    /// <summary>
    /// Single fade on tipsHolder; every caller stops it before starting a new one, so two fades
    /// never write the group's alpha at the same time.
    /// </summary>
    private Coroutine fadeCo;




    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
    }

    #region Voice

    /// <summary>
    /// Picks the local-mute or global-mute indicator by the locally flag and toggles only that one;
    /// a missing reference is skipped.
    /// </summary>
    public void ShowMuteUI(bool show, bool locally)
    {
        GameObject ui = locally ? locallyMuteUI : globalMuteUI;
        if (ui != null)
        {
            ui.SetActive(show);
        }
    }

    /// <summary>
    /// Stun delay for the local player
    /// </summary>
    public void ShowStunDelay(float stunTime)
    {
        // Stopping the previous gauge makes a new stun restart the fill from full instead of two
        // coroutines writing fillAmount.
        if (showStunTimerCo != null)
        {
            StopCoroutine(showStunTimerCo);
        }

        showStunTimerCo = StartCoroutine(ShowStunTimer(stunTime));
    }

    /// <summary>
    /// Drains the radial fill from 1 to 0 over stunTime seconds of frame time; e.g. with stunTime
    /// 2, after 0.5 s the fill is Lerp(1,0,0.25)=0.75. The image is hidden when elapsed reaches
    /// stunTime, and immediately if stunTime is zero or less.
    /// </summary>
    private IEnumerator ShowStunTimer(float stunTime)
    {
        stunnedElapsedTime = 0;
        stunTimer.enabled = true;
        while (stunnedElapsedTime < stunTime)
        {
            stunnedElapsedTime += Time.deltaTime;

            stunTimer.fillAmount = Mathf.Lerp(1, 0, stunnedElapsedTime / stunTime);

            yield return null;
        }
        stunTimer.enabled = false;

        stunnedElapsedTime = 0;
    }

    #endregion
    /// <summary>
    /// Runs the role-specific setup as a coroutine so the waits inside the transition can span
    /// several frames.
    /// </summary>
    public void GameInitialized(ERole playerRole)
    {
        StartCoroutine(GameInitializedCo(playerRole));
    }

    public IEnumerator GameInitializedCo(ERole playerRole)
    {
        // The prosecutor is held on the charge screen: voice muted, movement and camera look off,
        // not stunnable, with the accusation theme playing. Every other listed role plays the
        // transition into the courtroom and then shows the waiting canvas; roles not listed get no
        // setup.
        switch (playerRole)
        {
            case ERole.PROSECUTOR:
                Player.LocalPlayer.SetStunnable(false);
                VoiceManager.instance.MuteLocalPlayer(true);
                Player.LocalPlayer.Controls.DisableControls();
                AudioManager.instance.PlayMusic(FMODEvent.instance.accusationTheme);
                Player.LocalPlayer.CustomPlayerCameraFPS.ManageCameraControls(false);

                // The charge UI is enabled only on this path; TransitionToGameCo disables it for
                // the other roles.
                chargeUI.EnableCanvas();
                break;
            case ERole.DEFENSE:
                yield return StartCoroutine(TransitionToGameCo(
                    () => waitingProcCanvas.enabled = true
                    ));
                break;
            case ERole.JUDGE:
            case ERole.JURORS:
            case ERole.PRESS:
            case ERole.BAILIFF:
            case ERole.JOURNALIST:
            case ERole.WITNESS:
            yield return StartCoroutine(TransitionToGameCo(
                () => waitingProcCanvas.enabled = true
                ));
            break;
        }
    }


    #region BackgroundUI

    internal void SetMapType(EMAP_TYPE newMap)
    {
        MAP_TYPE = newMap;
    }

    /// <summary>
    /// Chooses the start or middle trial track for the current map and, on the returned instance,
    /// sets the FMOD parameter named by songState to LobbyManager's startTrialParam. A map type
    /// without a case plays nothing.
    /// </summary>
    internal void SelectMusic(bool start)
    {
        string songState = start ? "Start_Trial" : "Middle_Trial";
        switch (MAP_TYPE)
        {
            case EMAP_TYPE.BASE_MAP:
                if (start)
                {
                    var startMusicInstance = AudioManager.instance.PlayMusic(FMODEvent.instance.baseStartTrialMusic);
                    startMusicInstance.setParameterByName(songState, LobbyManager.instance.startTrialParam);
                }
                else
                {
                    var middleMusicInstance = AudioManager.instance.PlayMusic(FMODEvent.instance.baseMiddleTrialMusic);
                    middleMusicInstance.setParameterByName(songState, LobbyManager.instance.startTrialParam);
                }
                break;
            case EMAP_TYPE.MEDIEVAL_MAP:
                if (start)
                {
                    var startMusicInstance = AudioManager.instance.PlayMusic(FMODEvent.instance.medievalStartTrialMusic);
                    startMusicInstance.setParameterByName(songState, LobbyManager.instance.startTrialParam);
                }
                else
                {
                    var middleMusicInstance = AudioManager.instance.PlayMusic(FMODEvent.instance.medievalMiddleTrialMusic);
                    middleMusicInstance.setParameterByName(songState, LobbyManager.instance.startTrialParam);
                }
                break;
            case EMAP_TYPE.SPACE_MAP:
                if (start)
                {
                    var startMusicInstance = AudioManager.instance.PlayMusic(FMODEvent.instance.spaceStartTrialMusic);
                    startMusicInstance.setParameterByName(songState, LobbyManager.instance.startTrialParam);
                }
                else
                {
                    var middleMusicInstance = AudioManager.instance.PlayMusic(FMODEvent.instance.spaceMiddleTrialMusic);
                    middleMusicInstance.setParameterByName(songState, LobbyManager.instance.startTrialParam);
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Turns the background canvas on, then after 0.2 s turns the charge UI off, starts the trial
    /// music and sets the Transition flag. Controls and the FPS camera are handed back once layer 0
    /// of the animator reports a transition, so the player can move while the background animates.
    /// 1.15 s later the background is hidden and the flag is cleared so the animation can play
    /// again; tips and board are set up before the callback runs.
    /// </summary>
    public IEnumerator TransitionToGameCo(System.Action callback)
    {
        // Every role that goes through this transition becomes stunnable here, unlike the
        // prosecutor path, which turns stunning off.
        Player.LocalPlayer.PlayerStunInteractable.SetStunnable(true);

        bgUi.EnableCanvas();
        yield return new WaitForSeconds(.2f);
        chargeUI.DisableCanvas();

        SelectMusic(true);

        bgUi.Animator.SetBool("Transition", true);
        yield return new WaitUntil(() => bgUi.Animator.IsInTransition(0));

        Player.LocalPlayer.Controls.EnablePlayerControls();
        Player.LocalPlayer.CustomPlayerCameraFPS.Init();

        yield return new WaitForSeconds(1.15f);
        bgUi.DisableCanvas();
        bgUi.Animator.SetBool("Transition", false);

        InitTips();
        InitBoardClient();

        // Invoked last, after tips and board setup, so whatever the caller enables appears over a
        // ready scene.
        callback();
    }
    #endregion


    #region Participant

    /// <summary>
    /// Leaves the waiting state: the background and waiting canvas are hidden, and the result
    /// screen gets the defendant's name and face ahead of the verdict. The charge pop-up then shows
    /// the defendant and charges.
    /// </summary>
    public void AccusationSent(string defendant, string charges, AccusedTexture accusedTexture)
    {
        bgUi.DisableCanvas();
        waitingProcCanvas.enabled = false;
        resultCanvasUI.SetAccusedText(defendant);
        SetAccusedTexture(accusedTexture);

        chargePopUp.AccusationSent(defendant, charges);
    }

    public void UpdateChargesUI(string newValue)
    {
        chargePopUp.UpdateChargesUI(newValue);
    }

    /// <summary>
    /// A texture with zero or negative width or height is ignored, so neither the pop-up nor the
    /// scene's AccusedFaces object is touched; FindAnyObjectByType searches the loaded scene on
    /// each call.
    /// </summary>
    public void SetAccusedTexture(AccusedTexture texture)
    {
        if (texture.width <= 0 || texture.height <= 0)
        {
            return;
        }
        chargePopUp.SetUpAccusedFaceUI(texture);
        FindAnyObjectByType<AccusedFaces>().SetAccusedTexture(texture);
    }
    #endregion

    #region BoardUI
    private void InitBoardClient()
    {
        boardUI.InitBoardClient();
    }

    public void ShowBoard(bool show)
    {
        twitchVerdictUI.DisableAccusationPanel(show); // because twitch voting can use A'or'D
        boardUI.EnableBoard(show);
    }
    #endregion

    #region Cards
    /// <summary>
    /// One revealed proof updates two places with the same arguments: the transient notification
    /// and the board entry.
    /// </summary>
    public void ShowProofUI(string title, string tagline, ECardType cardType, ERole playerRole)
    {
        proofNotificationUI.RevealProofNotif(title, tagline, cardType, playerRole);
        boardUI.RevealProof(title, tagline, cardType, playerRole);
    }

    public void ToggleRejectedProof(bool rejected, int boardIndex, ERole playerRole)
    {
        boardUI.ToggleRejectProof(rejected, boardIndex, playerRole);
    }

    public void SetProof(List<ProofStruct> proofDatas, ERole playerRole)
    {
        hand.SetProofs(proofDatas, playerRole);
    }

    /// <summary>
    /// ShowCards(false) and HideCards do the same thing: both only disable the hand canvas.
    /// </summary>
    public void ShowCards(bool show)
    {
        if (show)
        {
            hand.EnableCanvas();
        }
        else
        {
            hand.DisableCanvas();
        }
    }

    public void HideCards()
    {
        hand.DisableCanvas();
    }

    public void ShowDisabled(bool disable)
    {
        hand.ShowAsDisabled(disable);
    }
    #endregion

    #region NotePad

    public void ShowNotePad()
    {
        notePadCanvas.EnableCanvas();
    }

    /// <summary>
    /// Closes the notepad and returns the text it holds at that moment, so the caller gets the
    /// notes as the pad is put away.
    /// </summary>
    public string HideNotePad()
    {
        notePadCanvas.DisableCanvas();
        return notePadCanvas.GetNotePadText();
    }
    #endregion

    #region Slate
    public void ShowSlateUI()
    {
        slateCanvas.EnableCanvas();
    }

    public void HideSlateUI()
    {
        slateCanvas.DisableCanvas();
    }

    /// <summary>
    /// The texture is created by the slate canvas and handed back to the caller through the out
    /// parameter.
    /// </summary>
    public void InitSlate(out Texture2D texture)
    {
        slateCanvas.InitSlate(out texture);
    }
    #endregion

    #region Articles
    internal void ShowArticleCreationUI()
    {
        articleCreationCanvas.EnableCanvas();
    }
    internal void HideArticleCreationUI()
    {
        articleCreationCanvas.DisableCanvas();
    }

    public void StartArticlePopUp(string articleTitle, Texture2D drawing)
    {
        articlePopUpCanvas.StartPopUp(articleTitle, drawing);
    }

    public void UpdateNewsOnBoard(string articleTitle, Texture2D texture2D)
    {
        boardUI.UpdateNews(articleTitle, texture2D);
    }

    public void UpdatedPublishedArticleCount(int count)
    {
        articleCreationCanvas.UpdatedPublishedArticleCount(count);
    }
    #endregion

    #region Emote
    /// <summary>
    /// Casts through the local player's emote component and closes the wheel, whether called from a
    /// button or from CastSelectedEmote.
    /// </summary>
    public void CastEmote(int emoteIndex)
    {
        Player.LocalPlayer.PlayerEmote.CastEmote(emoteIndex);
        emoteWheelCanvas.enabled = false;
    }

    /// <summary>
    /// Hiding the wheel is the moment of selection: the highlighted emote, if any, is cast before
    /// the canvas is disabled, while showing it casts nothing.
    /// </summary>
    public void ShowEmote(bool show)
    {
        if (!show)
        {
            CastSelectedEmote();
        }

        emoteWheelCanvas.enabled = show;
    }

    /// <summary>
    /// Casts the first button flagged selected, in array order, then stops; if none is selected,
    /// nothing is cast.
    /// </summary>
    private void CastSelectedEmote()
    {
        for (int index = 0; index < emotes.Length; index++)
        {
            if (emotes[index].selected)
            {
                CastEmote(emotes[index].index);
                break;
            }
        }
    }
    #endregion

    #region Usable
    /// <summary>
    /// NONE hides the canvas and all four prompt objects; each other value enables the canvas and
    /// turns on only its own prompt, leaving the other prompts as they were. Unlisted values change
    /// nothing.
    /// </summary>
    public void ShowUsableCanvas(EUSABLE eusable)
    {
        switch (eusable)
        {
            case EUSABLE.NONE:
                if (usableObj != null)
                    usableObj.SetActive(false);
                if (notUsableObj != null)
                    notUsableObj.SetActive(false);
                if (emoteObj != null)
                    emoteObj.SetActive(false);
                if (hammerObj != null)
                    hammerObj.SetActive(false);
                if (usableObjectCanvas)
                    usableObjectCanvas.enabled = false;
                break;
            case EUSABLE.USABLE:
                if (usableObjectCanvas)
                    usableObjectCanvas.enabled = true;
                if (usableObj != null)
                    usableObj.SetActive(true);
                break;
            case EUSABLE.NOTUSABLE:
                if (usableObjectCanvas)
                    usableObjectCanvas.enabled = true;
                if (notUsableObj != null)
                    notUsableObj.SetActive(true);
                break;
            case EUSABLE.EMOTE:
                if (usableObjectCanvas)
                    usableObjectCanvas.enabled = true;
                if (emoteObj != null)
                    emoteObj.SetActive(true);
                break;
            case EUSABLE.USABLESWITCH:
                if (usableObjectCanvas)
                    usableObjectCanvas.enabled = true;
                if (hammerObj != null)
                    hammerObj.SetActive(true);
                break;
            default:
                break;
        }
    }
    #endregion

    #region RuleBook
    public void ShowRuleBook(Interactable interactable)
    {
        ruleBook.StartRuleBook(interactable);

    }

    public void HideRuleBook()
    {
        ruleBook.DisableCanvas();
    }
    #endregion

    #region Tips
    /// <summary>
    /// An override tooltip always replaces what is shown, shows the timer bar and restarts the
    /// timed display. A non-override tooltip is shown only when nothing, or another non-override
    /// tooltip, is current; it fades in with the timer bar hidden. A non-override tooltip that
    /// arrives during an override countdown is dropped, not queued.
    /// </summary>
    public void ShowToolTip(Tooltip tooltip)
    {
        string content = tooltip.Content;

        if (tooltip.IsOverride)
        {
            toolTipContent.text = content;
            toolTipTimer.gameObject.SetActive(true);
            if (toolTipCo != null)
            {
                // Resetting elapsed before stopping makes the replacement countdown start from the
                // full time instead of continuing where the old one stopped.
                toolTipElapsedTime = 0;
                StopCoroutine(toolTipCo);
            }

            toolTipCo = StartCoroutine(ShowTooltipCo());

            currentToolTip = tooltip;
            
        }
        else if (currentToolTip == null || !currentToolTip.IsOverride)
        {
            toolTipContent.text = content;
            currentToolTip = tooltip;

            if (fadeCo != null)
            {
                StopCoroutine(fadeCo);
            }
            fadeCo = StartCoroutine(FadeCo(tipsHolder, 1, 0.2f));

            toolTipTimer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fades in over 0.2 s, then drains the timer fill over toolTipTime; e.g. with toolTipTime 4,
    /// after 1 s the fill is 0.75. It then fades out and clears currentToolTip, which lets
    /// non-override tooltips show again.
    /// </summary>
    private IEnumerator ShowTooltipCo()
    {
        if (fadeCo != null)
        {
            StopCoroutine(fadeCo);
        }
        fadeCo = StartCoroutine(FadeCo(tipsHolder, 1, 0.2f));

        while (toolTipElapsedTime < toolTipTime)
        {
            toolTipElapsedTime += Time.deltaTime;

            toolTipTimer.fillAmount = Mathf.Lerp(1, 0, toolTipElapsedTime / toolTipTime);

            yield return null;
        }
        toolTipElapsedTime = 0;

        if (fadeCo != null)
        {
            StopCoroutine(fadeCo);
        }
        fadeCo = StartCoroutine(FadeCo(tipsHolder, 0, 0.2f));
        currentToolTip = null;
    }

    /// <summary>
    /// Only a non-override tooltip is hidden here; an override tooltip ignores the call and stays
    /// until its countdown ends.
    /// </summary>
    public void HideToolTip()
    {
        if (currentToolTip == null)
            return;

        if (!currentToolTip.IsOverride)
        {
            if (fadeCo != null)
            {
                StopCoroutine(fadeCo);
            }
            fadeCo = StartCoroutine(FadeCo(tipsHolder, 0, 0.2f));
            currentToolTip = null;
        }
    }

    /// <summary>
    /// Reads the saved "TIPS" setting with "1" as the default; a value of 1 or more turns the
    /// tooltip object on, and a lower value leaves its active state unchanged. Being async void,
    /// TransitionToGameCo carries on without waiting for the load.
    /// </summary>
    private async void InitTips()
    {
        float tutoState = await SaveService.Client.Load<float>("TIPS", "1");

        if (tutoState >= 1)
        {
            toolTipsObject.SetActive(true);
        }
    }

    public void EnableTooltips(bool isOn)
    {
        toolTipsObject.SetActive(isOn);
    }
    #endregion
    #region Result
    /// <summary>
    /// The guilty parameter hides the field set by ShowJudgmentConfirmation, and this method uses
    /// only the parameter; achievements are checked before the result canvas receives the verdict.
    /// </summary>
    public void JudgementRendered(bool guilty, float gameDuration)
    {
        additionnalCanvas.enabled = false;
        
        // Show Result
        resultCanvasUI.EnableCanvas();

        // Reset Board UI
        boardUI.ResetBoard();

        //Reset Witness System 
        witnessNotificationUI.Cancel();

        // Check end game achievements
        SetEndGameAchievements(Player.LocalPlayer.playerRole, guilty);

        resultCanvasUI.JudgementRendered(guilty, gameDuration);
        
    }

    /// <summary>
    /// Only records the verdict and opens the confirmation canvas; nothing is sent until
    /// ConfirmJudgement(true).
    /// </summary>
    public void ShowJudgmentConfirmation(bool guilty)
    {

        this.guilty = guilty;
        confirmationCanvas.enabled = true;
    }

    /// <summary>
    /// Either answer closes the canvas; only a confirm passes the stored verdict, with true as the
    /// second argument, to the local player's judge component.
    /// </summary>
    public void ConfirmJudgement(bool confirm)
    {
        if (confirm)
        {
            confirmationCanvas.enabled = false;
            Player.LocalPlayer.PlayerJudge.RenderJudgement(guilty, true);
        }
        else
        {
            confirmationCanvas.enabled = false;
        }
    } 
    #endregion

    #region Achievements

    /// <summary>
    /// Call Only Before Reset
    /// </summary>
    /// <param name="role"></param>
    /// <param name="guilty"></param>
    private async void SetEndGameAchievements(ERole role, bool guilty)
    {
        // Check end game achievements
        switch (role)
        {
            // Role counters are stored as floats through SaveService: each is loaded with a
            // default of "0", incremented, saved, and then checked against its threshold. E.g. a
            // stored DEFENSE_WIN of 9 becomes 10 after this win and unlocks the ten-win
            // achievement. Defense counts only not-guilty verdicts.
            case ERole.DEFENSE:
                if (guilty)
                    break;

                float defWin = await SaveService.Client.Load<float>("DEFENSE_WIN", "0");
                defWin += 1;
                await SaveService.Client.Save("DEFENSE_WIN", defWin);

                if (Player.LocalPlayer.PlayerAttorney.usedProofCount == 0)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_18"); // ASK NO QUESTIONS

                if (defWin >= 10)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_14"); // DEFENSEATTORNEY
                break;

            // Mirrors the defense case, but counts guilty verdicts under its own key and checks
            // the same zero-proof condition.
            case ERole.PROSECUTOR:
                if (!guilty)
                    break;

                float prosecutorWin = await SaveService.Client.Load<float>("PROSECUTION_WIN", "0");
                prosecutorWin += 1;
                await SaveService.Client.Save("PROSECUTION_WIN", prosecutorWin);

                if (Player.LocalPlayer.PlayerAttorney.usedProofCount == 0)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_19"); // JUST ASSUME HE DID IT

                if (prosecutorWin >= 10)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_15"); // PROSECUTOR
                break;

            // The judge counter grows on every verdict, whatever its outcome.
            case ERole.JUDGE:
                float judgeVerdict = await SaveService.Client.Load<float>("JUDGE_VERDICT", "0");
                judgeVerdict += 1;
                await SaveService.Client.Save("JUDGE_VERDICT", judgeVerdict);

                if (judgeVerdict >= 10)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_16"); // JUDGE

                break;


            case ERole.JURORS:

                // Only exactly one vote change qualifies; zero or two changes do not.
                if (Player.LocalPlayer.PlayerJuror.ChangeVoteCount == 1)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_30"); // CHANGEMIND

                break;

            case ERole.BAILIFF:

                // Makes three independent checks on roleStunned: whether its size reaches nine,
                // and two sets of values that must all be present. More than one of these
                // achievements can unlock in the same game.
                Stunner stunner = Player.LocalPlayer.Stunner;

                if (stunner.roleStunned.Count >= 9)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_24"); // SEEKPEACE

                if (stunner.roleStunned.Contains(7) && stunner.roleStunned.Contains(8) && stunner.roleStunned.Contains(9))
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_28"); // PEACEMAKER

                if (stunner.roleStunned.Contains(1) && stunner.roleStunned.Contains(2))
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_31"); // IFYOUWANTPEACE
                break;

            case ERole.JOURNALIST:

                int gamePublishedArticleCount = Player.LocalPlayer.PlayerJournalist.PublishedArticleCount;

                // A game with no published articles increments a separate counter, saves it and
                // leaves the switch, so the total-articles counter below is untouched.
                if (gamePublishedArticleCount == 0)
                {
                    float noArticleWrittenNb = await SaveService.Client.Load<float>("JOURNALIST_NO_ARTICLE", "0");
                    noArticleWrittenNb += 1;
                    if (noArticleWrittenNb >= 10)
                        SteamAchievement.instance.FindAndUnlockAchievement("achievement_34"); // WHATISAJOURNALIST 10 games

                    await SaveService.Client.Save("JOURNALIST_NO_ARTICLE", noArticleWrittenNb);
                    break;
                }

                // Adds this game's published count to the running total; e.g. a stored 95 plus 6
                // gives 101, which unlocks the 100 achievement but not the 250 one.
                float journalistArticleCount = await SaveService.Client.Load<float>("JOURNALIST_ARTICLE", "0");
                journalistArticleCount += gamePublishedArticleCount;
                await SaveService.Client.Save("JOURNALIST_ARTICLE", journalistArticleCount);

                if (journalistArticleCount >= 100)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_25"); // GETTHESCOOP

                if (journalistArticleCount >= 250)
                    SteamAchievement.instance.FindAndUnlockAchievement("achievement_29"); // FREEPRESS

                break;

            default:
                break;
        }
    }

    #endregion

    #region Witness
    /// <summary>
    /// The evidence UI is set up only when the witness's role matches the local player's role; the
    /// board, notification and charge panels are set up for every witness.
    /// </summary>
    public void InitWitness(ERole role, string witnessName, string witnessRef)
    {
        if(role == Player.LocalPlayer.playerRole)
        {
            witnessEvidenceUI.Init(Player.LocalPlayer.playerRole, witnessName, witnessRef);
        }
        witnessBoardUI.Init(role, witnessName, witnessRef);
        witnessNotificationUI.Init(role, witnessName, witnessRef);
        witnessChargesUI.Init(role, witnessName, witnessRef);
        
    }

    public void WitnessAsked(ERole role)
    {
        witnessNotificationUI.StartNotification(role);
    }

    public void StartWitnessCanvas(bool start, ERole witnessCalled, WitnessGameData witnessGameData)
    {
        witnessCanvas.StartWitnessCanvas(start, witnessCalled, witnessGameData);
    }

    internal void EnableWitnessCall(bool enable)
    {
        witnessEvidenceUI.EnableCallWitness(enable);
    }

    /// <summary>
    /// Hides both the poll and verdict panels together.
    /// </summary>
    public void DisableTwitchUIs()
    {
        twitchPollUI.DisableUI();
        twitchVerdictUI.DisableUI();

    }
    public void TwitchPollStarted(string subject)
    {
        twitchPollUI.StartPoll(subject);

    }
    /// <summary>
    /// Counts pass through unchanged to the poll panel: the vote count as an int and the yes and no
    /// tallies as floats.
    /// </summary>
    public void SetTwitchPollData(int pollVoteCount, float yesCount, float noCount)
    {
        twitchPollUI.SetPollData(pollVoteCount, yesCount, noCount);

    }
    public void SetTwitchVerdictData(int pollVoteCount, float guiltyCount, float notGuiltyCount)
    {
        twitchVerdictUI.SetVerdictData(pollVoteCount, guiltyCount, notGuiltyCount);

    }
    /// <summary>
    /// Toggles the canvas used to create a poll, separate from the panel that shows a running poll.
    /// </summary>
    public void ShowTwitchPollUI(bool show)
    {
        if (show)
        {
            createPollUI.EnableCanvas();
        }
        else
        {
            createPollUI.DisableCanvas();
        }
    }

    // The scrutin is over
    public void TwitchPollStoped()
    {
        twitchPollUI.StopPoll();
    }

    /// <summary>
    /// Enables the verdict panel with the defendant and charge text to vote on.
    /// </summary>
    internal void EnableTwitchUIs(string defendant, string charge)
    {
        twitchVerdictUI.EnableTwitchUI(defendant, charge);
    }
    #endregion


}
