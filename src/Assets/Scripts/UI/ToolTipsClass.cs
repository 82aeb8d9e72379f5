using System.Collections.Generic;

/// <summary>
/// Serializable so Unity can store the tooltip list as a field of another object.
/// </summary>
[System.Serializable]
public class ToolTipsClass
{
    public List<Tooltip> tooltips = new List<Tooltip>();
}
