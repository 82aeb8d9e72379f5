/// <summary>
/// Contract for objects that can be shown and hidden.
/// </summary>
public interface IShowable
{
    public void Show();

    public void Hide();
}
