/*
 * Lets the player whose role matches _role open the rule book UI by interacting, outlines it on
 * hover for that role, and counts openings toward a Steam achievement.
 */
using Mirror;
using UnityEngine;

public class RuleBook : MonoBehaviour, Interactable, IHoverable
{
    public float InteractionDelay { get; set; }
    [SerializeField] ERole _role;
    private Outline _outline;

    private int openningCount = 0;

    public Outline Outline { get => _outline; }

    private void Start()
    {
        _outline = GetComponent<Outline>();
    }

    public Interactable Interact()
    {
        if (Player.LocalPlayer.playerRole == _role)
        {
            UpdateOpenningCount();
            GameUI.instance.ShowRuleBook(this);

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
        // Hover only outlines, with no tooltip, while UnHover also hides any tooltip.
        if (Player.LocalPlayer.playerRole != _role) return;
        Outline.OutlineWidth = 5;
    }

    public void UnHover()
    {
        if (Player.LocalPlayer.playerRole != _role) return;
        ContextTutorial.Instance.HideToolTip();
        Outline.OutlineWidth = 0;
    }

    public bool CancelInteraction()
    {
        GameUI.instance.HideRuleBook();
        return true;
    }

    public void CloseRuleBook()
    {
        // Closing goes through the player's interaction handler instead of hiding the UI directly.
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
    }

    void UpdateOpenningCount()
    {
        // The unlock is requested on the tenth opening and again on every later one; the count is
        // kept per instance and starts at zero on each load.
        openningCount += 1;

        if (openningCount >= 10)
        {
            SteamAchievement.instance.FindAndUnlockAchievement("achievement_04");
        }
    }

    public void Select(float f)
    {

    }
}
