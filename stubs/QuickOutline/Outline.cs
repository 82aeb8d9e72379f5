// Stands in for QuickOutline (an Asset Store package): the outline drawn around a hovered object; nothing is drawn, its width is kept.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public float OutlineWidth { get; set; } = 2f;
}
