/// <summary>
/// Holds a muted flag and a turn flag together.
/// </summary>
public struct SpeechStruct
{
    public bool muted;
    public bool turn;

    public SpeechStruct(bool muted, bool turn)
    {
        this.muted = muted;
        this.turn = turn;
    }
}
