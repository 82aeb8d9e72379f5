/*
 * Lets a player whose role matches _role open an evidence folder: hovering outlines it and shows a
 * tooltip, Interact puts the local player into file-viewing mode, and CancelInteraction undoes the
 * same three steps in the same order.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class EvidenceFile : MonoBehaviour, Interactable, IHoverable
{
    [SerializeField] private ERole _role;

    private Outline _outline;
    public Outline Outline => _outline;

    public float InteractionDelay { get; set; } = 1f;

    public void Start()
    {
        _outline = GetComponent<Outline>();
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public Interactable Interact()
    {
        // Returning null refuses the interaction for other roles; returning this makes the file
        // the current interaction until it is cancelled.
        if (Player.LocalPlayer.playerRole != _role)
            return null;

        Player.LocalPlayer.Controls.DisableEmote(true);
        GameUI.instance.ShowCards(true);
        Player.LocalPlayer.PlayerAttorney.LookAtFile(true);
        return this;
    }

    public void Hover()
    {
        // Skips highlighting while another interaction is open, so the outline does not appear
        // during one.
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null)
            return;

        if (Player.LocalPlayer.playerRole != _role)
            return;

        ContextTutorial.Instance.ShowToolTip("EVIDENCES_FOLDER");
        Outline.OutlineWidth = 5;
    }

    public void UnHover()
    {
        if (Player.LocalPlayer.playerRole != _role)
            return;

        ContextTutorial.Instance.HideToolTip();
        Outline.OutlineWidth = 0;
    }

    public bool CancelInteraction()
    {
        Player.LocalPlayer.Controls.DisableEmote(false);
        GameUI.instance.ShowCards(false);
        Player.LocalPlayer.PlayerAttorney.LookAtFile(false);
        return true;
    }

    public void Select(float f)
    {
    }

    internal void UpdatedStatus(bool look)
    {
        // The folder is hidden while look is true and shown again when it is false.
        gameObject.SetActive(!look);
    }
}
