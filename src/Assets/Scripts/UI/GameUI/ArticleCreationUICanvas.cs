using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Article editor. Publishing needs a non-blank title and a local published count below
/// maxArticleCount, e.g. "2/3" still allows one more.
/// </summary>
public class ArticleCreationUICanvas : MonoBehaviour
{
    private Canvas _canvas;

    [SerializeField] private DrawUI pageDrawUI;
    [SerializeField] private TMP_InputField titleInput;
    [SerializeField] private Button publishButton;
    [SerializeField] private TMP_Text publishedCountText;
    [SerializeField] private int maxArticleCount = 3;

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        publishButton.onClick.AddListener(Publish);
        titleInput.onValueChanged.AddListener(OnTitleChanged);
    }

    private void Start()
    {
        // Only prepares the drawing surface; the texture it outputs is discarded.
        pageDrawUI.InitSlate(out Texture2D _);
        UpdatedPublishedArticleCount(0);
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
        StartCoroutine(pageDrawUI.EnableDrawing());
    }

    public void DisableCanvas()
    {
        _canvas.enabled = false;
        pageDrawUI.DisableDrawing();
    }

    public void UpdatedPublishedArticleCount(int count)
    {
        publishedCountText.text = $"{count}/{maxArticleCount}";
        // Refreshed here as well because the count alone can reach the cap while the title stays
        // unchanged.
        publishButton.interactable = CanPublish(titleInput.text);
    }

    private void OnTitleChanged(string title)
    {
        AudioManager.instance.PlayTyping();
        publishButton.interactable = CanPublish(title);
    }

    private bool CanPublish(string title)
    {
        return !string.IsNullOrWhiteSpace(title) && Player.LocalPlayer.PlayerJournalist.PublishedArticleCount < maxArticleCount;
    }

    private void Publish()
    {
        // Rechecked on click. The button state is refreshed only on title edits and count updates.
        if (!CanPublish(titleInput.text))
            return;

        // The title is trimmed before publishing. CanPublish has already rejected whitespace-only
        // titles.
        Player.LocalPlayer.PlayerJournalist.Publish(titleInput.text.Trim(), pageDrawUI.GetTexture());

        titleInput.text = string.Empty;
        publishButton.interactable = false;
        pageDrawUI.ForceClearDrawing();
        pageDrawUI.ResetUI();
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
    }
}
