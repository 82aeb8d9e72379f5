/*
 * A bailiff wand that follows the shared tool cycle. Interact moves it to the hand transform and
 * reports it as held. Play arms it. Cancel takes the target that the player interaction reports,
 * starts the ResetCo cooldown and calls UseTool, which asks the target for an
 * ACTION_SPEECH_NOT_TIMED stun with interactionTime. Flags set during a use are cleared when the
 * cooldown ends, when the stun is refused, or by ForceCancelInteraction.
 */
using Mirror;
using System.Collections;
using UnityEngine;

public class Wand : NetworkBehaviour, ITool, IPlayableObject, Interactable, IHoverable, IOwnable {


    [Header("Transforms")]
    [SerializeField] private Transform restTr;
    [SerializeField] private Transform interactedTr;
    /// <summary>
    /// Raised by a successful Play. It is lowered by Cancel without a target, by a refused stun, by
    /// ResetCo or by ForceCancelInteraction.
    /// </summary>
    private bool _used = false;
    /// <summary>
    /// Marks a use in progress from target lookup until the same resets.
    /// </summary>
    private bool _inInteraction = false;
    public bool Used => _used;
    public bool UsableOnce { get; } = false;
    public Transform RestTr => restTr;
    public Transform HandTr => interactedTr;

    [Header("Interaction")]
    [SerializeField] private float resetTime;
    [SerializeField] private float interactionTime;
    public float InteractionDelay { get; set; } = .25f;
    public bool InInteraction => _inInteraction;

    private ERole role = ERole.BAILIFF;
    private Outline _outline;
    public Outline Outline => _outline;

    private IToolInteractble _toolInteractable;
    public IToolInteractble ToolInteractble => _toolInteractable;
    
    Coroutine resetCO;
    void Start() {
        _outline = GetComponentInChildren<Outline>();
    }
    /// <summary>
    /// Local bailiff clients take authority over the wand.
    /// </summary>
    public override void OnStartClient() {
        if(Player.LocalPlayer.playerRole == ERole.BAILIFF) {
            Player.LocalPlayer.AssignAuthority(netIdentity);
        }
    }
    public bool CanBeOwnedBy(Player player) => player.playerRole == role;
    public bool CancelInteraction() {
        // Returns false without moving anything while the cooldown runs. Otherwise the wand is
        // moved back to rest, the drop sound plays and the held status is cleared.
        if (resetCO != null) return false;
        GameUI.instance.ShowUsableCanvas(EUSABLE.NONE);
        transform.position = restTr.position;
        AudioManager.instance.PlayOneShot(FMODEvent.instance.wandDrop, default(Vector3));
        Player.LocalPlayer.NetworkAnimator.animator.SetBool("Wand_PickUp_Bool", false);
        Player.LocalPlayer.PlayerBailiff.ChangeToolStatus(false, BAILIFF_TOOL.WAND);
        return true;
    }

    public void ForceCancelInteraction() {
        // Stops any pending cooldown and forces the idle state regardless of what the wand was
        // doing.
        if (resetCO != null) {
            StopCoroutine(resetCO);
        }
        _used = false;
        _inInteraction = false;
        resetCO = null;
    }

    public GameObject GetGameObject() => gameObject;
    public Interactable Interact() {
        // Only the bailiff role can pick the wand up. Others receive null.
        if(role != Player.LocalPlayer.playerRole) {
            return null;
        }
        GameUI.instance.ShowUsableCanvas(EUSABLE.USABLE);
        transform.position = interactedTr.position;
        Player.LocalPlayer.NetworkAnimator.SetTrigger("Wand_PickUp_Trigger");
        Player.LocalPlayer.NetworkAnimator.animator.SetBool("Wand_PickUp_Bool", true);
        Player.LocalPlayer.PlayerBailiff.ChangeToolStatus(true, BAILIFF_TOOL.WAND);
        return this;
    }
    public void Hover() {
        // No highlight or tooltip while another interaction is already running.
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null)
            return;
        if (Player.LocalPlayer.playerRole != role)
            return;
        ContextTutorial.Instance.ShowToolTip("BAILIFF_WAND");
        Outline.OutlineWidth = 5f;
    }
    public void UnHover() {
        // UnHover only checks the role, so it also clears the outline and tooltip during an
        // interaction.
        if (Player.LocalPlayer.playerRole != role)
            return;
        Outline.OutlineWidth = 0f;
        ContextTutorial.Instance.HideToolTip();
    }
    public bool Play() {
        // For example, the first Play from idle returns true, and a repeat Play before Cancel
        // returns false.
        if (_used || _inInteraction)
            return false;
        _used = true;
        return true;
    }

    public void Cancel() {
        // Missing target: the arming is undone and nothing else changes.
        if(!Player.LocalPlayer.PlayerInteraction.ToolInteraction(out IToolInteractble toolInteraction)) {
            _used = false;
            return;
        }
        _inInteraction = true;
        _toolInteractable = toolInteraction;
        // Storing the handle is what later makes CancelInteraction refuse to drop the wand.
        resetCO = StartCoroutine(ResetCo());
        UseTool();
    }
    public void PlaySound() {
    }
    public void Select(float f) {
    }
    public void UseTool() {
        // Non-stun targets end the cooldown at once. Stun targets keep it only when the stun is
        // accepted.
        if(_toolInteractable is IStunToolInteractable) {
            IStunToolInteractable toolInteractable = ((IStunToolInteractable)_toolInteractable);
            bool result = toolInteractable.Interact(ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED, interactionTime);
            if (result) {
                Player.LocalPlayer.NetworkAnimator.SetTrigger("Wand_Interaction_Trigger");
                return;
            }
            // Refusal resets the wand immediately instead of waiting for resetTime.
            if (resetCO != null) {
                StopCoroutine(resetCO);
                _used = false;
                _inInteraction = false;
                resetCO = null;
            }

        } else if(resetCO != null) {
            StopCoroutine(resetCO);
            _used = false;
            _inInteraction = false;
            resetCO = null;
        }

    }
    IEnumerator ResetCo() {
        // After resetTime seconds, the cooldown ends and the wand is idle.
        yield return new WaitForSeconds(resetTime);
        _used = false;
        _inInteraction = false;
        resetCO = null;
    }
}
