/// <summary>
/// Graphics quality levels, HIGH (0) down to LOW (2).
/// </summary>
public enum GFX_TYPE
{
    HIGH,
    MEDIUM,
    LOW
}
