/*
 * Acts as a target for the hammer and stun tools. The outline is hidden at width 0 and widens to 3
 * while the local player hovers with a tool. A hammer hit plays the stun animation and particles
 * for 5 seconds when loaded or 3 seconds when not, and forwards the hit to the JudgeDesk. A stun
 * interaction enables the handcuffs and sets the handcuffed animation. Start fixes the role to
 * DEFENSE, so interactions go through unless InitPlayerInteractable is called again with JUDGE or
 * BAILIFF.
 */
using System.Collections;
using UnityEngine;

public class StunDummy : MonoBehaviour, IStunToolInteractable, IToolInteractble, IHoverable
{
    ERole playerRole;
    private Outline _outline;
    public Outline Outline => _outline;

    [SerializeField] private Transform interactionTr;
    [SerializeField] JudgeDesk desk;
    Coroutine judgeStunCo;
    [SerializeField] private ParticleSystem stunPs;
    [SerializeField] private ParticleSystem loadedPs;
    [SerializeField] GameObject handcuffs;

    public Transform InteractionTr => interactionTr;

    void Start()
    {
        InitPlayerInteractable(ERole.DEFENSE);
    }

    public void InitPlayerInteractable(ERole playerRole)
    {
        this.playerRole = playerRole;

        // This overwrites whatever desk was assigned in the inspector with the first JudgeDesk
        // found in the scene.
        desk = FindAnyObjectByType<JudgeDesk>();

        _outline = GetComponentInChildren<Outline>();
        // The outline component stays enabled, and width 0 keeps it invisible until Hover.
        _outline.enabled = true;
        Outline.OutlineWidth = 0;
    }

    public bool Interact(bool loaded, EHammerType eHammerType)
    {
        if (NotAbleToInteract())
            return false;

        // A new hit cancels the running stun. The new coroutine sets Stun_Bool again and restarts
        // the timer from zero.
        if (judgeStunCo != null)
            StopCoroutine(judgeStunCo);

        judgeStunCo = StartCoroutine(JudgeStunCo(loaded));

        desk.Interact(loaded, eHammerType);

        return true;
    }

    public void Hover()
    {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction is ITool)
        {
            Outline.OutlineWidth = 3;
        }
    }

    public void UnHover()
    {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction is ITool)
        {
            Outline.OutlineWidth = 0;
        }
    }

    public bool Interact(ESTUN_TYPE stunType, float delay)
    {
        if (NotAbleToInteract())
            return false;

        Animator animator = GetComponent<Animator>();

        handcuffs.SetActive(true);
        animator.SetTrigger("Handcuffed_Trigger");
        animator.SetBool("Handcuffed_Bool", true);

        return true;
    }

    public void Interact(bool loaded, ESTUN_TYPE stunType)
    {
        if (NotAbleToInteract())
            return;
    }

    private bool NotAbleToInteract()
    {
        return playerRole == ERole.JUDGE || playerRole == ERole.BAILIFF;
    }

    IEnumerator JudgeStunCo(bool loaded)
    {
        // The loaded particle system and 5-second duration are used when loaded is true; otherwise
        // stunPs plays for 3 seconds.
        var ps = loaded ? loadedPs : stunPs;

        var animator = GetComponent<Animator>();
        animator.SetTrigger("Stun_Trigger");
        animator.SetBool("Stun_Bool", true);

        ps.Play();
        float time = loaded ? 5 : 3;
        yield return new WaitForSeconds(time);

        animator.SetBool("Stun_Bool", false);
        ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        // Cleared so a later hit does not try to stop a coroutine that has already finished.
        judgeStunCo = null;
    }

    bool IStunToolInteractable.Interact(bool loaded, ESTUN_TYPE stunType)
    {
        return default;
    }

    /// <summary>
    /// Calls the public bool-returning overload, so the role check and desk forwarding still apply,
    /// and its result is dropped.
    /// </summary>
    void IToolInteractble.Interact(bool loaded, EHammerType eHammerType) { Interact(loaded, eHammerType); }
}
