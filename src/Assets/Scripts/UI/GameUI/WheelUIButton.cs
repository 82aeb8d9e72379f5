using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// selected and the highlight image follow the pointer: both turn on at enter and off at exit.
/// </summary>
public class WheelUIButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool selected;
    public int index;

    [SerializeField] private Image highlight;

    public void OnPointerEnter(PointerEventData eventData)
    {
        selected = true;
        highlight.enabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        selected = false;
        highlight.enabled = false;
    }
}
