/*
 * End-of-game result screen. Awake loads the localized punchline asset and registers Mirror client
 * handlers, and the GameStatsArray and HighlightsArray messages each fill their holder with one
 * prefab per entry. JudgementRendered writes the game length and runs a timed reveal: the verdict
 * animation first, then after 0.75 s the background, stats, accused reactions and buttons, and
 * after another 0.75 s the verdict jingle. DisableCanvas fades the screen out and resets it for
 * the next showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class ResultCanvasUI : MonoBehaviour, ICanvas
{
    private Canvas resultCanvas;
    private CanvasGroup canvasGroup;
    [SerializeField] private Image bgImage;

    [SerializeField] private Animator resultAnimator;
    [SerializeField] private Animator bgAnimator;

    [SerializeField] private GameObject guiltyText;
    [SerializeField] private GameObject notGuiltyText;

    [SerializeField] private GameObject leave;

    [SerializeField] private Button playAgain;

    [Header("Accused Group")]
    [SerializeField] private GameObject prisonnerGroup;
    [SerializeField] private TMP_Text resultCanvasAccusedText;

    [SerializeField] private GameObject accusedGuiltyText;
    [SerializeField] private GameObject accusedNotGuiltyText;
    [SerializeField] private TMP_Text punchlineText;
    EndPunchlineScriptable _punchlineScriptable;

    [Header("Stats Array")]
    [SerializeField] private GameObject statArrayGo;
    [SerializeField] private TMP_Text gameDurationText;
    [SerializeField] private GameObject statsGo;
    [SerializeField] private Transform statHolder;
    [SerializeField] private Transform highlightHolder;
    [SerializeField] private GameObject gameStatPrefab;
    [SerializeField] private GameObject highlightPrefab;

    [Header("Stats Resume")]
    [SerializeField] private GameObject resumeGo;

    private void Awake()
    {
        // Loaded from the "EndPunchlines" table, entry "punchlines". JudgementRenderedCo picks the
        // guilty or not-guilty list from it.
        _punchlineScriptable = LocalizationSettings.AssetDatabase.GetLocalizedAsset<EndPunchlineScriptable>("EndPunchlines", "punchlines");
        resultCanvas = GetComponent<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();
        SetupClient();
    }

    public void EnableCanvas()
    {
        resultCanvas.enabled = true;
    }

    public void DisableCanvas()
    {
        // Closing fades the group to 0 over 0.15 s. Only when the fade completes is the canvas
        // disabled, the alpha restored to 1 so the next EnableCanvas is visible, and the verdict
        // background hidden again.
        canvasGroup.DOFade(0, 0.15f).OnComplete(() =>
            {
                resultCanvas.enabled = false;
                canvasGroup.alpha = 1;
                bgImage.enabled = false;
            });
    }

    public void SetAccusedText(string text)
    {
        resultCanvasAccusedText.text = text;
    }





    IEnumerator JudgementRenderedCo(bool guilty)
    {
        // The local player's interaction and emote are cancelled and controls disabled before
        // anything is shown. Nothing in this class turns them back on.
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
        Player.LocalPlayer.PlayerEmote.CancelEmote();
        Player.LocalPlayer.Controls.DisableControls();
        // The verdict sound gets its "Guilt" parameter as 1 for guilty and 0 otherwise.
        AudioManager.instance.PlayeOneShotWithParam(FMODEvent.instance.verdict, "Guilt", guilty ? 1 : 0, Vector3.zero);
        string resultTrigger = guilty ? "Guilty" : "NotGuilty";
        var punchlineList = guilty ? _punchlineScriptable.guiltyPunchLines : _punchlineScriptable.notGuiltyPunchLines;

        accusedGuiltyText.SetActive(guilty);
        accusedNotGuiltyText.SetActive(!guilty);

        var punchlineIndex = LobbyManager.instance.punchLineIndex;

        // An index past the end of the chosen list leaves punchlineText as it was. For example,
        // index 3 with three lines keeps the old text.
        if (punchlineIndex <= punchlineList.Count - 1)
        {
            punchlineText.text = punchlineList[punchlineIndex];
        }

        resultAnimator.gameObject.SetActive(true);
        resultAnimator.SetTrigger(resultTrigger);

        yield return new WaitForSeconds(0.75f);
        bgImage.enabled = true;
        statsGo.SetActive(true);
        bgAnimator.SetTrigger(resultTrigger);

        // Each lookup takes the first object of that type found in the scene, and both are used
        // right away.
        var accusedIK = FindAnyObjectByType<AccusedIK>();
        var accusedFaces = FindAnyObjectByType<AccusedFaces>();

        accusedIK.StartJudgment();
        accusedFaces.StartAccusedReact(guilty);
        accusedIK.StartAccusedReact(guilty);


        (guilty ? guiltyText : notGuiltyText).gameObject.SetActive(true);
        prisonnerGroup.SetActive(true);
        leave.SetActive(true);
        // The play-again button becomes interactable only where the Mirror server is active, that
        // is, on the host. Other clients keep whatever state the button already has.
        if (NetworkServer.active) playAgain.interactable = true;


        yield return new WaitForSeconds(0.75f);
        var musicToPlay = guilty ? FMODEvent.instance.guiltyJingle : FMODEvent.instance.notGuiltyJingle;
        AudioManager.instance.PlayMusic(musicToPlay);
        yield return null;
    }

    public void PlayAgain()
    {
        Player.LocalPlayer.PlayAgain();
    }

    public void JudgementRendered(bool guilty, float gameDuration)
    {
        // The duration text is set at once, before the reveal coroutine starts.
        gameDurationText.text = gameDuration.GetTimeWithFormat();
        StartCoroutine(JudgementRenderedCo(guilty));
    }
    private void SetStatArray(GameStats[] statsArray)
    {
        // Each GameStats entry becomes one GameStatUI under statHolder, in array order. Earlier
        // rows stay unless ClearStatArray runs.
        for (int i = 0; i < statsArray.Length; i++)
        {
            GameObject statGo = Instantiate(gameStatPrefab, statHolder);
            var statUi = statGo.GetComponent<GameStatUI>();
            statUi.SetStats(statsArray[i].playerData, statsArray[i].stats);
        }
    }

    private void ClearStatArray()
    {
        // Destroy takes effect at the end of the frame, so the children remain under the holder
        // until then.
        foreach (Transform t in statHolder)
        {
            Destroy(t.gameObject);
        }
    }

    private void ClearHighlights()
    {
        foreach (Transform t in highlightHolder)
        {
            Destroy(t.gameObject);
        }
    }

    public void SetupClient()
    {
        // Registered from Awake, so the handlers exist as soon as this canvas has woken. Each
        // message type maps to one method here.
        NetworkClient.RegisterHandler<GameStatsArray>(OnGameStatArray);
        NetworkClient.RegisterHandler<HighlightsArray>(OnHighlightArray);
    }

    private void OnHighlightArray(HighlightsArray obj)
    {
        SetStatResume(obj.highlights);
    }

    private void OnGameStatArray(GameStatsArray obj)
    {
        SetStatArray(obj.gameStats);
    }

    private void SetStatResume(Highlight[] selectedHighlights)
    {
        // One StatCard per highlight, in array order, under highlightHolder. Earlier cards stay
        // unless ClearHighlights runs.
        foreach (var highlight in selectedHighlights)
        {
            GameObject statCard = Instantiate(highlightPrefab, highlightHolder);
            var card = statCard.GetComponent<StatCard>();
            card.SetCard(highlight.playerData, highlight.stat);
        }
    }
    public void LeaveLobby()
    {
        Player.LocalPlayer.LeaveLobby();
    }
}
