using UnityEngine;

public class SizeTool : DrawUIButton
{
    /// <summary>
    /// The desired size by the drawer.
    /// </summary>
    [SerializeField] private int size;

    public override void Select()
    {
        base.Select();
        // Runs even when base.Select returns early, so reselecting applies the size again.
        draw.SetBrushSize(size);
    }
}
