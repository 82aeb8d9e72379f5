/*
 * Shows a lobby code masked as "??????" by default, with a button that toggles between the real
 * code and the mask and swaps the icon to match. InitCode stores the code and resets the display
 * to hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CodeLobby : MonoBehaviour
{
    [SerializeField] Image visibilityImg;
    [SerializeField] Button toggleVisibilityButton;
    [SerializeField] Sprite visibleSprite;
    [SerializeField] Sprite hiddenSprite;
    [SerializeField] TMP_Text codeText;
    bool isVisible;

    string visibleText;
    string hideText = "??????";

    private void Awake()
    {
        toggleVisibilityButton.onClick.AddListener(ToggleVisibility);
    }

    void ToggleVisibility()
    {
        isVisible = !isVisible;
        codeText.text = isVisible ? visibleText : hideText;
        visibilityImg.sprite = isVisible ? visibleSprite : hiddenSprite;
    }

    public void InitCode(string code)
    {
        isVisible = false;
        this.visibleText = code;
        this.codeText.text = hideText;
        visibilityImg.sprite = hiddenSprite;
    }
}
