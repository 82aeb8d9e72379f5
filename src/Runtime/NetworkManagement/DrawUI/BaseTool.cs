using UnityEngine;

public class BaseTool : DrawUIButton
{
    /// <summary>
    /// The pen paints with the selected color, the eraser paints the background back.
    /// </summary>
    [SerializeField] private bool isEraser;

    public override void Select()
    {
        base.Select();
        draw.SetEraser(isEraser);
    }
}
