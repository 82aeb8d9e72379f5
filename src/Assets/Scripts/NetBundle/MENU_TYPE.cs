/// <summary>
/// Menu screens, MAIN (0) through CUSTOM_CARDS (8).
/// </summary>
public enum MENU_TYPE
{
    MAIN,
    HOST,
    FIND,
    RULES,
    SETTINGS,
    LEAVE,
    CREDITS,
    CUSTOM,
    CUSTOM_CARDS
}
