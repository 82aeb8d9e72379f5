/// <summary>
/// Screen modes: full screen (0) or windowed (1).
/// </summary>
public enum SCREEN_TYPE
{
    FULL_SCREEN,
    WINDOWED
}
