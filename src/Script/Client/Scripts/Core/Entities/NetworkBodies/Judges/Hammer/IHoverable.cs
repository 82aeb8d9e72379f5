/// <summary>
/// Hover highlight contract: the defaults show a width-5 outline unless an interaction is active,
/// and reset it to 0 on unhover.
/// </summary>
public interface IHoverable {
    Outline Outline { get; }
    void Hover() {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction == null)
            Outline.OutlineWidth = 5f;
    }
    void UnHover() {
        Outline.OutlineWidth = 0f;
        ContextTutorial.Instance.HideToolTip();
    }
}
