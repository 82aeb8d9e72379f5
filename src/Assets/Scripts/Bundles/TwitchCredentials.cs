/// <summary>
/// Twitch channel name, username and password held as plain strings.
/// </summary>
public struct TwitchCredentials
{
    public string ChannelName;
    public string Username;
    public string Password;
}
