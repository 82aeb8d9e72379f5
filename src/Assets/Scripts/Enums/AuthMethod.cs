/// <summary>
/// Authentication choices: anonymous (0), Steam (1) or user account (2).
/// </summary>
public enum AUTH_METHOD
{
    ANONYMOUS,
    STEAM,
    USER,
}
