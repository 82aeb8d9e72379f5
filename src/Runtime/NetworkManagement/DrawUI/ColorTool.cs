using UnityEngine;

public class ColorTool : DrawUIButton
{
    /// <summary>
    /// The color the pen paints with.
    /// </summary>
    [SerializeField] private Color color;

    public override void Select()
    {
        base.Select();
        draw.SetColor(color);
    }
}
