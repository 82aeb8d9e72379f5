public class ClearTool : DrawUIButton
{
    /// <summary>
    /// Clearing is a single action: the button does not stay selected.
    /// </summary>
    public override void Select()
    {
        draw.Clear();
    }
}
