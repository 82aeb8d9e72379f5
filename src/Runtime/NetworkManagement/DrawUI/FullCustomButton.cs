/*
 * Swaps an Image's sprite between base, hover and selected sprites when its pointer methods are
 * called. These are plain methods, so another component has to forward the pointer events to them.
 * Once the button is selected, hover enter and exit leave the sprite alone until
 * SetSelected(false) is called.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FullCustomButton
{
    public Image image;
    public Sprite baseSprite;
    public Sprite hoverSprite;
    public Sprite selectedSprite;

    private bool selected;
    public bool Selected => selected;

    public void OnPointerEnter()
    {
        if (selected) return;

        if(hoverSprite != null)
        {
            image.sprite = hoverSprite;
        }
    }

    public void OnPointerExit()
    {
        if (selected) return;

        // Restores the base sprite only when a hover sprite exists, because without one
        // OnPointerEnter never changed the image.
        if(baseSprite != null && hoverSprite != null)
        {
            image.sprite = baseSprite;
        }
    }

    public void OnPointerDown()
    {
        SetSelected(true);
    }

    public void SetSelected(bool selected)
    {
        this.selected = selected;
        if (selectedSprite != null)
        {
            // Deselecting falls back to baseSprite; with no selectedSprite the image is left
            // untouched in both directions.
            image.sprite = selected ? selectedSprite : baseSprite;
        }
    }
}
