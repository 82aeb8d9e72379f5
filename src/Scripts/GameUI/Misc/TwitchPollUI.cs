/*
 * Displays a yes/no poll: the subject, each side's share of the votes, and a countdown. StartPoll
 * cancels any pending close, resets the timer to _pollTotalTime and shows the canvas. While the
 * poll is active, Update runs the countdown; at zero, if the local player is the judge, it asks
 * the judge component to close the poll. StopPoll keeps the results visible for five seconds, then
 * hides the canvas and resets every element. Vote totals arrive through SetPollData. After
 * DisableUI, EnableCanvas does nothing, so the poll can't be shown again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TwitchPollUI : MonoBehaviour, ICanvas
{
    private Canvas canvas;
    /// <summary>
    /// Gates the countdown in Update; EnableCanvas sets it and DisableCanvas clears it.
    /// </summary>
    private bool _isPollActive;

    [Header("UI")]
    [SerializeField] private TMP_Text pollSubjectText;
    [SerializeField] private TMP_Text yesPercentText;
    [SerializeField] private TMP_Text noPercentText;
    [SerializeField] private TMP_Text timerCountText;
    [SerializeField] private Image yesImg;
    [SerializeField] private Image noImg;
    [SerializeField] private Image timerImg;
    [SerializeField] private Sprite winnigChoiceSprite;
    [SerializeField] private Sprite losingChoiseSprite;

    [Header("Datas")]
    [SerializeField] [Mirror.ReadOnly] private int _pollVoteCount;
    [SerializeField] [Mirror.ReadOnly] private float _pollVoteYes;
    [SerializeField] [Mirror.ReadOnly] private float _pollVoteNo;

    [Header("Timer")]
    [SerializeField]
    private float _pollTotalTime = 30; // In seconds
    [SerializeField] [Mirror.ReadOnly] private float _pollTimer;

    private Coroutine stopPollCo;

    /// <summary>
    /// Set only by DisableUI and never cleared.
    /// </summary>
    private bool isDisabled;
    private void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    public void EnableCanvas()
    {
        if(isDisabled) { return; }

        canvas.enabled = true;
        _isPollActive = true;
    }

    public void DisableCanvas()
    {
        canvas.enabled = false;
        _isPollActive = false;

        ResetToDefaults();
    }

    public void StartPoll(string subject)
    {
        // A poll started during the five-second close delay would otherwise be hidden by the
        // pending StopPollCo.
        if(stopPollCo != null)
        {
            StopCoroutine(stopPollCo);
        }
        stopPollCo = null;

        _pollTimer = _pollTotalTime;
        pollSubjectText.text = subject;
        EnableCanvas();
    }

    void ResetToDefaults()
    {
        pollSubjectText.text = string.Empty;
        yesPercentText.text = "0%";
        yesImg.fillAmount = 0;
        yesImg.sprite = losingChoiseSprite;
        noPercentText.text = "0%";
        noImg.fillAmount = 0;
        noImg.sprite = losingChoiseSprite;
        timerCountText.text = $"{_pollTotalTime}";
        _pollTimer = _pollTotalTime;
        timerImg.fillAmount = 1;
    }

    public void SetPollData(int pollVoteCount, float yesCount, float noCount)
    {
        _pollVoteCount = pollVoteCount;
        _pollVoteYes = yesCount;
        _pollVoteNo = noCount;

        UpdatePollDataUI();
    }

    void Update()
    {
        if (!_isPollActive) return;

        UpdateTimer();
    }

    private void UpdateTimer()
    {
        _pollTimer -= Time.deltaTime;
        // Clamping holds the timer at 0 instead of going negative, so the fill and the shown
        // seconds stop at zero.
        _pollTimer = Mathf.Clamp(_pollTimer, 0, _pollTotalTime);
        
        UpdateTimerUI();

        // This check runs every frame while the poll is active. It stops firing once StopPoll has
        // started the close coroutine.
        if(_pollTimer <= 0 && stopPollCo == null)
        {
            StartPollEnded();
        }
    }

    void UpdateTimerUI()
    {
        // With 30 s total and 12.7 s left, the fill is about 0.42 and the text shows 12, because
        // the cast truncates.
        float timerProgress = _pollTimer / _pollTotalTime;
        timerImg.fillAmount = timerProgress;
        timerCountText.text = $"{(int)_pollTimer}";
    }

    private void UpdatePollDataUI()
    {
        // With no votes the bars keep their current state, which also avoids dividing by zero.
        if (_pollVoteCount == 0) return;

        // Shares are taken of the total vote count: 7 yes and 3 no out of 10 give 0.7 and 0.3,
        // shown as 70% and 30%. Yes must be strictly greater to win, so a tie shows no as winning.
        var yesValue = _pollVoteYes / _pollVoteCount;
        var noValue = _pollVoteNo / _pollVoteCount;

        var yesIsWinning = yesValue > noValue;
        yesImg.sprite = yesIsWinning ? winnigChoiceSprite : losingChoiseSprite;
        yesImg.fillAmount =  yesValue;
        yesPercentText.text = $"{(int)((yesValue) * 100)}%";

        noImg.sprite = yesIsWinning ? losingChoiseSprite : winnigChoiceSprite;
        noImg.fillAmount = noValue;
        noPercentText.text = $"{(int)((noValue) * 100)}%";
    }
    
    void StartPollEnded()
    {
        if (Player.LocalPlayer.playerRole == ERole.JUDGE)
        {
            Player.LocalPlayer.PlayerJudge.CloseTwitchPoll();         
        }
    }

    public void StopPoll()
    {
        stopPollCo = StartCoroutine(StopPollCo());
    }

    private System.Collections.IEnumerator StopPollCo()
    {
        yield return new WaitForSeconds(5);
        _isPollActive = false;

        stopPollCo = null;
        DisableCanvas();
    }

    public void DisableUI()
    {
        isDisabled = true;
        DisableCanvas();
    }
}
