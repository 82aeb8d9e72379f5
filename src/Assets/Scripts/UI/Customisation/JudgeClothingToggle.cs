/*
 * Holds the on/off setting for judge clothing, stored under JUGES_CLOTH as 1 or 0 and shown by
 * swapping the toggle sprite. Loading and toggling both show or hide the ShowJudgeClothToggle
 * control to match. Switching off, like saving, resets that control to its hidden state. The
 * customisation menu loads this setting when it opens and saves it when it closes.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class JudgeClothingToggle : MonoBehaviour
{
    [SerializeField] private Button judgeClothToggle;
    [SerializeField] private Image toggleImage;
    [SerializeField] private Sprite activatedSprite;
    [SerializeField] private Sprite notActivatedSprite;
    
    [SerializeField] private ShowJudgeClothToggle showJudgeClothObject;
    
    [SerializeField, ReadOnly] private bool judgeClothing = true;

    private void Awake()
    {
        judgeClothToggle.onClick.AddListener(ToggleJudgeClothing);
    }

    public async void LoadJudgeClothing()
    {
        float savedValue = await SaveService.Client.Load<float>("JUGES_CLOTH", "1");
        // Any stored value of 1 or more counts as on, and the "1" default turns judge clothing on
        // when nothing was saved.
        judgeClothing = savedValue >= 1;

        toggleImage.sprite = judgeClothing ? activatedSprite : notActivatedSprite;
        showJudgeClothObject.ShowJudgeClothUi(judgeClothing);
    }

    public void SaveJudgeClothing()
    {
        float savedValue = judgeClothing ? 1 : 0;
        SaveService.Client.Save("JUGES_CLOTH", savedValue);
        
        showJudgeClothObject.ResetUI();
    }

    private void ToggleJudgeClothing()
    {
        judgeClothing = !judgeClothing;

        toggleImage.sprite = judgeClothing ? activatedSprite : notActivatedSprite;
        showJudgeClothObject.ShowJudgeClothUi(judgeClothing);

        if (!judgeClothing)
        {
            showJudgeClothObject.ResetUI();
        }
    }
}
