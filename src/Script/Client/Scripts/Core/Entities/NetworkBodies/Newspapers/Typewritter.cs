/*
 * Lets a player whose role matches _role write an article. Interact disables emotes, opens the
 * article UI and starts typing. CancelInteraction undoes all three steps and always agrees to end.
 */
using UnityEngine;

public class Typewritter : MonoBehaviour, Interactable, IHoverable {

    [SerializeField] private ERole _role;
    public float InteractionDelay { get; set; } = .5f;

    private Outline _outline;
    public Outline Outline => _outline;

    private void Start() {
        _outline = GetComponent<Outline>();
    }
    public Interactable Interact() {
        // Other roles get null, and no UI or controls change.
        if (Player.LocalPlayer.playerRole == _role) {
            Player.LocalPlayer.Controls.DisableEmote(true);
            GameUI.instance.ShowArticleCreationUI();
            Player.LocalPlayer.StartTyping(true);
            return this;
        }
        return null;
    }
    public GameObject GetGameObject() => gameObject;
    public void Hover() {
        // Hover is suppressed during another interaction. UnHover only checks the role, so it
        // clears the tooltip and outline even mid-interaction.
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null)
            return;
        if (Player.LocalPlayer.playerRole != _role)
            return;
        ContextTutorial.Instance.ShowToolTip("JOURNALIST_TYPEWRITER");
        Outline.OutlineWidth = 5f;
    }
    public void UnHover() {
        if (Player.LocalPlayer.playerRole != _role)
            return;
        ContextTutorial.Instance.HideToolTip();
        Outline.OutlineWidth = 0f;
    }
    public bool CancelInteraction() {
        Player.LocalPlayer.Controls.DisableEmote(false);
        GameUI.instance.HideArticleCreationUI();
        Player.LocalPlayer.StartTyping(false);
        return true;
    }

    public void Select(float f) {
    }
}
