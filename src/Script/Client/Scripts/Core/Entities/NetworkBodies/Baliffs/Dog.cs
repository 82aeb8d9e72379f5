/*
 * A bailiff-owned dog that can be petted and whose head aim is blended through a rig constraint.
 * Interact counts pets on this client, may request achievement unlocks and starts the bailiff's
 * petting. Petted plays the bark sound and animation. The synced targetRigWeight runs a hook on
 * each client, and that hook eases the constraint weight toward the new value along
 * animationCurve.
 */
using Mirror;
using System.Collections;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.InputSystem;

public class Dog : NetworkBehaviour, Interactable, IHoverable, IOwnable {
    [SerializeField] MultiAimConstraint multiAimConstraint;
    /// <summary>
    /// A change to this SyncVar calls UpdatedTargetRigWeight, which starts the local blend.
    /// </summary>
    [ReadOnly][SyncVar(hook = nameof(UpdatedTargetRigWeight))] public float targetRigWeight = 0;

    [SerializeField] private float interpolationSpeed = 1f;
    [SerializeField] private AnimationCurve animationCurve;
    Coroutine UpdatedWeightCo;
    public float InteractionDelay { get; set; } = .35f;
    Animator _animator;

    [SerializeField] private float delayBeforBark = 1f;

    [SerializeField] private Outline _outline;
    public Outline Outline => _outline;

    #region MONO_BEHAVIOR
    void Awake() => _animator = GetComponent<Animator>();

    public override void OnStartClient() {
        if (Player.LocalPlayer.playerRole == ERole.BAILIFF) {
            Player.LocalPlayer.AssignAuthority(netIdentity);
        }
    }

    public bool CanBeOwnedBy(Player player) => player.playerRole == ERole.BAILIFF;

    /// <summary>
    /// The handle is cleared so the next hook does not try to stop a coroutine that is already
    /// gone.
    /// </summary>
    private void OnDisable() {
        if(UpdatedWeightCo != null)
            StopCoroutine(UpdatedWeightCo);
        UpdatedWeightCo = null;
    }
    #endregion

    #region INTERACTIONS
    /// <summary>
    /// A local, unsynced count for this dog instance on this client.
    /// </summary>
    int pettedCount = 0;
    public Interactable Interact() {
        if (Player.LocalPlayer.playerRole == ERole.BAILIFF) {
            pettedCount++;
            // Both checks run on every pet past their threshold. For example, the 260th pet
            // requests both unlocks again.
            if (pettedCount >= 50)
                SteamAchievement.instance.FindAndUnlockAchievement("achievement_35");
            if (pettedCount >= 250)
                SteamAchievement.instance.FindAndUnlockAchievement("achievement_36");
            Player.LocalPlayer.PlayerBailiff.StartPetting();
            return this;
        }
        return null;
    }
    public void Hover() {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null) {
            return;
        }
        if (Player.LocalPlayer.playerRole != ERole.BAILIFF) {
            return;
        }
        _outline.OutlineWidth = 5f;
    }
    public void UnHover() {
        if (Player.LocalPlayer.playerRole != ERole.BAILIFF) {
            return;
        }
        Outline.OutlineWidth = 0f;
    }

    /// <summary>
    /// The dog never refuses to end an interaction.
    /// </summary>
    public bool CancelInteraction() {
        return true;
    }

    public GameObject GetGameObject() => gameObject;
    public void Select(float f) {
    }
    #endregion

    #region MULTI_AIM
    void UpdatedTargetRigWeight(float oldRigWeight, float newRigWeight) {
        // A new target interrupts any running blend, and the next blend starts from whatever
        // weight was reached.
        if (UpdatedWeightCo != null)
            StopCoroutine(UpdatedWeightCo);
        UpdatedWeightCo = StartCoroutine(UpdatedTargetRigWeightCo(newRigWeight));
    }

    IEnumerator UpdatedTargetRigWeightCo(float targetRigWeight) {
        var startWeight = multiAimConstraint.weight;
        var elapsedTime = 0f;
        // Progress rises by deltaTime times interpolationSpeed, so a blend lasts about
        // 1/interpolationSpeed seconds. For example, a speed of 2 takes about 0.5 s. Mathf.Lerp
        // clamps its factor to the range 0 to 1, so the weight stays between the start and target
        // values.
        while (elapsedTime < 1f) {
            yield return null;
            elapsedTime += Time.deltaTime * interpolationSpeed;
            var curveValue = animationCurve.Evaluate(elapsedTime);
            multiAimConstraint.weight = Mathf.Lerp(startWeight, targetRigWeight, curveValue);
        }
        UpdatedWeightCo = null;
    }

    public void SetTargetWeight(float v) {
        // An unchanged value is not reassigned.
        if (targetRigWeight == v)
            return;
        targetRigWeight = v;
    }
    #endregion

    public void Petted() {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.dogPetted, default(Vector3));
        _animator.SetTrigger("Dog_Bark_Trigger");
    }
}
