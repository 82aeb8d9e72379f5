/*
 * Slides the in-game charges panel down into view (local Y 18) on Show and back up (local Y 170)
 * on Hide. While the lock button has it locked, Hide does nothing; unlocking hides it at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChargesGameUI : MonoBehaviour
{
    [SerializeField] Button lockButton;
    [SerializeField] Sprite lockSprite;
    [SerializeField] Sprite unLockSprite;

    bool isLocked;

    Image lockImg;

    private void Start()
    {
        lockImg = lockButton.image;
    }

    public void Lock()
    {
        isLocked = !isLocked;
        SetLockSprite(isLocked);
    }

    void SetLockSprite(bool isLocked)
    {
        lockImg.sprite = isLocked ? lockSprite : unLockSprite;
        if(!isLocked)
        {
            Hide();
        }
    }

    public void Show()
    {
        transform.DOLocalMoveY(18, .4f);
    }

    public void Hide()
    {
        if (isLocked) return;

        transform.DOLocalMoveY(170, .4f);
    }
}
