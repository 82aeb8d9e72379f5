/// <summary>
/// Handles one TwitchCommandData (author plus message) per HandleCommmand call.
/// </summary>
public interface ITwitchCommandHandler
{
    void HandleCommmand(TwitchCommandData data);
}
