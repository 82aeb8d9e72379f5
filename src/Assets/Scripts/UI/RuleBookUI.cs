/*
 * Shows the rule book pages one at a time, fades its canvas in and out, and disables the local
 * player's emotes while it is open. StartRuleBook remembers the Interactable that opened it. The
 * close button hands control back by calling CloseRuleBook on that object as a RuleBook.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RuleBookUI : MonoBehaviour, ICanvas
{
    private Canvas _canvas;
    private CanvasGroup _canvasGroup;

    private int currentPageIndex;
    [SerializeField] private GameObject[] pages;

    [SerializeField] private Button closeButton;

    private Interactable ruleBook;

    void Start()
    {
        _canvas = GetComponent<Canvas>();
        _canvasGroup = GetComponent<CanvasGroup>();

        closeButton.onClick.AddListener(CloseRuleBook);
    }

    public void NextPage()
    {
        pages[currentPageIndex].SetActive(false);

        currentPageIndex++;
        // The index is clamped to the page range. For example, with 3 pages and index 2, the index
        // becomes 3 and clamps back to 2, so the last page is shown again.
        currentPageIndex = Mathf.Clamp(currentPageIndex, 0, pages.Length - 1);

        pages[currentPageIndex].SetActive(true);
    }

    public void PreviousPage()
    {
        pages[currentPageIndex].SetActive(false);

        currentPageIndex--;
        currentPageIndex = Mathf.Clamp(currentPageIndex, 0, pages.Length - 1);

        pages[currentPageIndex].SetActive(true);
    }

    public void StartRuleBook(Interactable ruleBook)
    {
        this.ruleBook = ruleBook;

        EnableCanvas();
    }

    public void CloseRuleBook()
    {
        ((RuleBook)ruleBook).CloseRuleBook();
        ruleBook = null;
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
        _canvasGroup.DOFade(1, 0.2f);

        Player.LocalPlayer.Controls.DisableEmote(true);
    }

    public void DisableCanvas()
    {
        _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            _canvas.enabled = false;

            Player.LocalPlayer.Controls.DisableEmote(false);

            ruleBook = null;
        });
    }
}
