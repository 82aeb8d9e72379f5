/*
 * Inspector-serializable Image with its base, hover and selected sprites.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct HoverImage
{
    public Image image;

    public Sprite baseSprite, hoverSprite, selectedSprite;
}
