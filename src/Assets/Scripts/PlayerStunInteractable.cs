/*
 * A stun target attached to a player, set up with that player's role and emplacement through
 * InitPlayerInteractable. It refuses all interaction before setup, while not stunnable, when the
 * target is the judge, or when the target is the bailiff and the local player is not the judge.
 * The hammer Interact also hits the judge desk. The other Interact overloads stun at once or after
 * a delay. Stunnability is synced, and clients change it through a Command.
 */
using System.Collections;
using Mirror;
using UnityEngine;

public class PlayerStunInteractable : NetworkBehaviour, IStunToolInteractable, IToolInteractble, IHoverable
{
    private ERole playerRole;
    /// <summary>
    /// Stays -1 until InitPlayerInteractable sets it.
    /// </summary>
    private int emplacementIndex = -1;
    private Outline _outline;
    public Outline Outline => _outline;
    public Transform InteractionTr => interactionTr;
    /// <summary>
    /// Changed only on the server through CmdSetStunnable, then synced to clients.
    /// </summary>
    [SyncVar] private bool isStunnable = true;
    private Transform interactionTr;
    private JudgeDesk desk;
    private bool isInit = false;
    public void SetStunnable(bool stunnable)
    {
        CmdSetStunnable(stunnable);
    }

    [Command]
    private void CmdSetStunnable(bool stunnable)
    {
        isStunnable = stunnable;
    }

    public void InitPlayerInteractable(ERole playerRole, int emplacementIndex)
    {
        this.emplacementIndex = emplacementIndex;
        this.playerRole = playerRole;
        desk = FindAnyObjectByType<JudgeDesk>();
        // The hammer interaction point is found by object name.
        interactionTr = GameObject.Find("Tr_Hammer_Desk_Hit").transform;
        _outline = GetComponentInChildren<Outline>();
        _outline.enabled = true;
        // The outline stays enabled but hidden at width 0; Hover raises it to 3.
        Outline.OutlineWidth = 0f;
        isInit = true;
    }

    public void Interact(bool loaded, EHammerType eHammerType)
    {
        if (NotAbleToInteract()) return;
        desk.Interact(loaded, eHammerType);
        Player.LocalPlayer.Stunner.StunPlayer(playerRole, emplacementIndex, loaded, ESTUN_TYPE.ACTION_SPEECH_TIMED);
    }

    public void Hover()
    {
        if (NotAbleToInteract()) return;
        // The tooltip and outline appear only while the local player holds an ITool.
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction is ITool)
        {
            ContextTutorial.Instance.ShowToolTip("STUN_PLAYERS");
            _outline.OutlineWidth = 3f;
        }
    }

    public void UnHover()
    {
        if (NotAbleToInteract()) return;
        
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction is ITool)
        {
            ContextTutorial.Instance.HideToolTip();
            _outline.OutlineWidth = 0f;
        }
    }

    public bool Interact(ESTUN_TYPE stunType, float delay)
    {
        if (NotAbleToInteract()) return false;
        // Returns true right away; the stun happens only after delay seconds.
        StartCoroutine(StartStunWithDelay(stunType, delay));
        return true;
    }

    public bool Interact(bool loaded, ESTUN_TYPE stunType)
    {
        if (NotAbleToInteract()) return false;
        Player.LocalPlayer.Stunner.StunPlayer(playerRole, emplacementIndex, loaded, stunType);
        return true;
    }

    bool NotAbleToInteract()
    {
        // Example: a bailiff target with a non-judge local player is refused, and a judge target
        // is always refused.
        return (playerRole == ERole.BAILIFF && Player.LocalPlayer.playerRole != ERole.JUDGE) || 
               playerRole == ERole.JUDGE || 
               !isStunnable || 
               !isInit;
    }

    IEnumerator StartStunWithDelay(ESTUN_TYPE stunType, float delay)
    {
        // NotAbleToInteract is not checked again after the wait, so the stun still happens even if
        // the target became unstunnable during the delay.
        yield return new WaitForSeconds(delay);
        Player.LocalPlayer.Stunner.StunPlayer(playerRole, emplacementIndex, false, stunType);
    }
}
