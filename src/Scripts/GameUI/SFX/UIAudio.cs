/*
 * Plays a confirm or a cancel sound when this object is clicked, chosen by the isCancel flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAudio : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private bool isCancel;

    private Button button;
    private CustomButton customButton;

    private void Awake()
    {
        button = GetComponent<Button>();
        customButton = GetComponent<CustomButton>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // No sound plays for a non-interactable Button or CustomButton. Either component may be
        // absent, and only those present are checked.
        if (customButton != null && !customButton.Interactable) return;
        if (button != null && !button.interactable) return;

        if (!isCancel) 
        {
            AudioManager.instance.PlayButtonConfirm();
            return;
        }
        AudioManager.instance.PlayButtonCancel();
    }
}
