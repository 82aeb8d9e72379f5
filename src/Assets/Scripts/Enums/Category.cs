/// <summary>
/// Customisation categories with explicit values 0 to 5.
/// </summary>
public enum ECATEGORIE
{
    HATS = 0,
    EYES = 1,
    ACCESORIES = 2,
    SUITS = 3,
    SUIT_COLOR = 4,
    SKIN = 5,
}
