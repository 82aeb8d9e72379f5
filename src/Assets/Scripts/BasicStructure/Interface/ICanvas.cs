/// <summary>
/// Contract for objects whose canvas can be switched on and off.
/// </summary>
public interface ICanvas
{
    void EnableCanvas();
    void DisableCanvas();
}
