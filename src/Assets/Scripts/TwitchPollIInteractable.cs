/*
 * Gives the judge a poll creation screen. Interacting mutes the judge's voice, shows the poll UI
 * and disables controls, and CancelInteraction undoes all three.
 */
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TwitchPollIInteractable : MonoBehaviour, Interactable, IHoverable
{
    /// <summary>
    /// Fixed to the judge, so no other role can open or highlight it.
    /// </summary>
    private ERole _role = ERole.JUDGE;
    public float InteractionDelay { get; set; }

    [SerializeField] private Button closeButton;
    private Outline _outline;

    public Outline Outline { get => _outline; }

    void Start()
    {
        _outline = GetComponent<Outline>();
        // The close button ends the interaction through the player's interaction handler rather
        // than hiding the UI itself.
        closeButton.onClick.AddListener(ClosePollCreationUI);
    }

    public Interactable Interact()
    {
        if (Player.LocalPlayer.playerRole == _role)
        {
            // These three steps stay paired with the reverse steps in CancelInteraction; dropping
            // one there would leave the judge muted, frozen or looking at the poll.
            VoiceManager.instance.MuteLocalPlayer(true);
            GameUI.instance.ShowTwitchPollUI(true);
            Player.LocalPlayer.Controls.DisableControls();

            return this;
        }

        return null;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public void Hover()
    {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null) return;
        if (Player.LocalPlayer.playerRole != _role) return;
        ContextTutorial.Instance.ShowToolTip("TWITCH_BALANCE");
        Outline.OutlineWidth = 5;
    }

    public void UnHover()
    {
        // Only the judge's hover sets the outline, so only the judge's unhover clears it.
        if (Player.LocalPlayer.playerRole != _role) return;
        ContextTutorial.Instance.HideToolTip();
        Outline.OutlineWidth = 0;
    }

    public bool CancelInteraction()
    {
        VoiceManager.instance.MuteLocalPlayer(false);
        Player.LocalPlayer.Controls.EnablePlayerControls();
        GameUI.instance.ShowTwitchPollUI(false);
        return true;
    }

    public void ClosePollCreationUI()
    {
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
    }

    public void Select(float f)
    {

    }
}
