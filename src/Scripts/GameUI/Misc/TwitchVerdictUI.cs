/*
 * Shows viewer voting on a verdict: the defendant, the charges, and fill bars for guilty and not
 * guilty. EnableTwitchUI writes the texts and shows the canvas. SetVerdictData stores the totals
 * and redraws the bars. DisableUI turns the UI off permanently; afterwards EnableCanvas and
 * DisableAccusationPanel do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TwitchVerdictUI : MonoBehaviour
{
    private Canvas canvas;

    [SerializeField] private GameObject accusationPanel;
    [SerializeField] private TMP_Text defendant;
    [SerializeField] private TMP_Text charges;
    [SerializeField] private Image guiltyImg;
    [SerializeField] private Image notGuiltyImg;

    private int verdictVoteCount;
    private float guiltyVoteCount;
    private float notGuiltyVoteCount;

    private bool isDisabled;
    private void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    public void EnableCanvas()
    {
        if(isDisabled) { return; }

        canvas.enabled = true;
    }

    public void DisableCanvas()
    {
        canvas.enabled = false;
    }

    private void UpdateVerdictDataUI()
    {
        // With no votes the bars keep their previous fill. Otherwise each bar is its count divided
        // by the total: 3 guilty out of 4 votes fills 0.75.
        if (verdictVoteCount == 0) return;

        var guiltyShare = guiltyVoteCount / verdictVoteCount;
        var notGuiltyShare = notGuiltyVoteCount / verdictVoteCount;        

        guiltyImg.fillAmount = guiltyShare;
        notGuiltyImg.fillAmount = notGuiltyShare;
    }

    public void SetVerdictData(int voteCount, float guiltyCount, float notGuiltyCount)
    {
        verdictVoteCount = voteCount;
        guiltyVoteCount = guiltyCount;
        notGuiltyVoteCount = notGuiltyCount;

        UpdateVerdictDataUI();
    }

    public void DisableUI()
    {
        isDisabled = true;
        DisableCanvas();
    }

    public void EnableTwitchUI(string defendant, string charges)
    {
        this.defendant.text = defendant;
        this.charges.text = charges;

        EnableCanvas();
    }

    /// <summary>
    /// The parameter means hide: true deactivates the accusation panel and false shows it.
    /// </summary>
    public void DisableAccusationPanel(bool disable)
    {
        if (isDisabled) return;

        accusationPanel.SetActive(!disable);
    }
}
