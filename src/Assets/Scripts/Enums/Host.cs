/// <summary>
/// Two values telling whether a player is the host or not.
/// </summary>
public enum Host
{
    IsNotHost,
    IsHost
}
