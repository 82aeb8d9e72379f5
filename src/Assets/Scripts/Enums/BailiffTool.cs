/// <summary>
/// Bailiff tools with explicit values 0 to 2.
/// </summary>
public enum BAILIFF_TOOL
{
    BATON = 0,
    HANDCUFF = 1,
    WAND = 2
}
