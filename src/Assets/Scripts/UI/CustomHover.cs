/*
 * Hover feedback for a button: on pointer enter it picks a random sprite from hovers and recolours
 * the text, and on exit it restores the sprite and text colour cached in Awake. Enter does nothing
 * while the linked Button or CustomButton, chosen by isCustomButton, is not interactable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class CustomHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Sprite[] hovers;
    [SerializeField] private Color textHoverColor;

    [SerializeField] private Image img;
    [SerializeField] private TMP_Text text;

    [SerializeField] private bool alphaTest;
    
    /// <summary>
    /// Selects which component Awake fetches; the other reference stays null, so the flag must
    /// match the component actually on this object.
    /// </summary>
    [SerializeField] private bool isCustomButton;
    private Button button;
    private CustomButton _customButton;

    private Sprite baseSprite;
    private Color baseTextColor;
    
    private void Awake()
    {
        if (isCustomButton)
        {
            _customButton = GetComponent<CustomButton>();
        }
        else
        {
            button = GetComponent<Button>();
        }
        
        if (img != null)
        {
            baseSprite = img.sprite;

            if (alphaTest)
            {
                // Clicks and hovers on pixels with alpha below 0.5 are then ignored by the image's
                // raycast.
                img.alphaHitTestMinimumThreshold = 0.5f;
            }
        }

        if (text != null)
        {
            baseTextColor = text.color;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isCustomButton)
        {
            if (!_customButton.Interactable)
            {
                return;
            }
        }
        else
        {
            if (!button.interactable)
            {
                return;
            }
        }

        // Fully transparent black means "no hover colour": leaving textHoverColor at its default
        // skips the recolour.
        if (textHoverColor != new Color(0, 0, 0, 0))
        {
            text.color = textHoverColor;
        }
        
        if (img == null || hovers.Length == 0)
        {
            return;
        }

        // The int overload excludes the upper bound, so idx runs from 0 to hovers.Length - 1.
        int idx = UnityEngine.Random.Range(0, hovers.Length);
        img.sprite = hovers[idx];
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (text != null)
        {
            text.color = baseTextColor;
        }
        
        if (img != null)
        {
            img.sprite = baseSprite;
        }
    }
    
    /// <summary>
    /// Only the sprite is restored here; the text keeps whatever colour it had.
    /// </summary>
    public void OnDisable()
    {
        if (img != null)
        {
            img.sprite = baseSprite;
        }
    }
}
