/// <summary>
/// Secondary interaction kinds; None (0) is the default value.
/// </summary>
public enum ESecondaryInteractionType
{
    None,
    Board,
}
