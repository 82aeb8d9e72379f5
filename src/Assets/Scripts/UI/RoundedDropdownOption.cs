/*
 * Holds an option's icon image, label and background so RoundedDropdown can restyle the first and
 * last entries of its open list.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoundedDropdownOption : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private TMP_Text text;
    [SerializeField] private Image bg;

    public void SwitchSprite(Sprite sprite)
    {
        image.sprite = sprite;
    }
    public void SwitchTextColor(Color color)
    {
        text.color = color;
    }
    public void SwitchBackground(Sprite bgSprite)
    {
        bg.sprite = bgSprite;
    }
}
