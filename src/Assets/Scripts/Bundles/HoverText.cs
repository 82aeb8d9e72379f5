/*
 * Inspector-serializable TMP text with its base, hover and selected colours.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public struct HoverText
{
    public TMP_Text tmp_Text;

    public Color baseColor, hoverColor, selectedColor;
}
