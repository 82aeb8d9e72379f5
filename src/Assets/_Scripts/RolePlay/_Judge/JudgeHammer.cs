/*
 * A networked hammer that its owning client picks up, charges and strikes against whatever tool
 * target the player is aiming at. Interact moves the arm to the hand rest and parents the hammer
 * to the hand. Play starts LoadHammer, and Cancel ends the charge and either swings at a target
 * found by PlayerInteraction.ToolInteraction or puts the hammer back. The hammer type is changed
 * on the server through CmdSelectHammer and reaches every client through the SyncVar hook, which
 * shifts the material's texture offset. Load sounds and particles go through a Command to a
 * ClientRpc so that all clients play and stop them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Mirror;
using UnityEngine;

public class JudgeHammer : NetworkBehaviour, Interactable, IPlayableObject, IHoverable, ITool
{
    /// <summary>
    /// Maps each hammer type to the vertical texture offset shown on the hammer's own material. Its
    /// Count is also the modulus CmdSelectHammer uses to wrap the index.
    /// </summary>
    private Dictionary<EHammerType, float> hammersPicto = new Dictionary<EHammerType, float>();


    [field: SerializeField] public float InteractionDelay { get; set; } = 0.4f;

    [SerializeField] private float onInteractTime = 0.1f;
    [SerializeField] private float onUseTime = 0.15f;
    [SerializeField] private float onLoadTime = 1.2f;
    [SerializeField] private float onResetInteractionTime = 0.2f;
    [SerializeField] private float onResetHammerTime = 0.2f;

    /// <summary>
    /// Set only when LoadHammer runs to the end. It is passed to the target, so an early release
    /// strikes with false.
    /// </summary>
    private bool _loaded;
    /// <summary>
    /// Kept so that CancelInteraction and Cancel can stop a charge that is still running.
    /// </summary>
    private Coroutine _loadHammerCoroutine;
    private IToolInteractble _toolInteractable;
    private Outline _outline;
    private StudioEventEmitter loadEvent; 
    private StudioEventEmitter loadFinishEvent;

    /// <summary>
    /// True from the moment Cancel finds a target until the ResetHammer callback in UseTool.
    /// CancelInteraction refuses to drop the hammer while it is set.
    /// </summary>
    [SerializeField, ReadOnly] private bool _inInteraction;

    public Outline Outline => _outline;

    private Material hammerMat;

    [Header("Status")]
    [SerializeField, ReadOnly]
    private bool _used;
    [SerializeField, ReadOnly]
    private bool usableOnce;

    [Header("Hammer Type")]
    [SyncVar(hook = nameof(UpdatedHammerIndex))]
    [SerializeField, ReadOnly]
    private EHammerType _hammerType;

    /// <summary>
    /// Server-side counter kept in the range 0 to hammersPicto.Count - 1.
    /// </summary>
    [ReadOnly]
    [SerializeField]
    private int hammerIndex;
    public bool Used => _used;
    public bool UsableOnce => usableOnce;
    public EHammerType HammerType => _hammerType;
    public Transform RestTr => hammerDeskTr;
    public Transform HandTr => playerHandTr;

    public bool InInteraction => _inInteraction;

    public IToolInteractble ToolInteractble => _toolInteractable;

    /// <summary>
    /// Invoked on hammer select
    /// </summary>
    public event System.Action<EHammerType> OnSelectHammer;

    [Header("Transforms")]
    [SerializeField, ReadOnly]
    private Transform playerHandTr;

    [SerializeField, ReadOnly]
    private Transform hammerHandRestTr;

    [SerializeField, ReadOnly]
    private Transform hammerLoadTr;

    [SerializeField, ReadOnly]
    private Transform hammerDeskTr;


    [Header("INTERPOLATION")]
    private float elapsedTime;
    [Header("LOAD SHAKE")]
    [SerializeField] private float amplitude;
    [SerializeField] private float frequency;
    [SerializeField] private float shakeTime;

    [Header("VFX")]
    [SerializeField] private ParticleSystem loadFX;

    public override void OnStartClient()
    {
        base.OnStartClient();
        InitHammer();
    }

    /// <summary>
    /// Replaces material slot 1 with a copy, so that offset changes affect only this hammer and not
    /// the shared material. The child MeshRenderer needs at least two materials.
    /// </summary>
    private void Start()
    {
        List<Material> mats = gameObject.GetComponentInChildren<MeshRenderer>().sharedMaterials.ToList();
        hammerMat = Instantiate(mats[1]);
        mats[1] = hammerMat;
        gameObject.GetComponentInChildren<MeshRenderer>().materials = mats.ToArray();
    }
    private void InitHammer()
    {
        loadEvent = AudioManager.instance.CreateEventEmitter(FMODEvent.instance.loadHammer, gameObject);
        loadFinishEvent = AudioManager.instance.CreateEventEmitter(FMODEvent.instance.loadFinishHammer, gameObject);

        _outline = GetComponentInChildren<Outline>();

        hammersPicto.Add(EHammerType.Decide, 0);
        hammersPicto.Add(EHammerType.Speech, -0.32f);
        hammersPicto.Add(EHammerType.Witness, 0.35f);
    }

    /// <summary>
    /// Supplies the transforms that the IK coroutines target. It must be called before Interact or
    /// Play use them.
    /// </summary>
    public void SetHammerParent(Transform handTr, Transform hammerHandRest, Transform hammerRest, Transform hammerLoad)
    {
        playerHandTr = handTr;
        hammerHandRestTr = hammerHandRest;
        hammerDeskTr = hammerRest;
        hammerLoadTr = hammerLoad;
    }

    /// <summary>
    /// Only the owning client can pick the hammer up. Returning this makes the hammer the current
    /// interaction, and null declines.
    /// </summary>
    public Interactable Interact()
    {
        if (isOwned)
        {
            StartCoroutine(StartInteractIKCo());
            GameUI.instance.ShowUsableCanvas(EUSABLE.USABLESWITCH);
            return this;
        }
        return null;
    }

    /// <summary>
    /// Drops the hammer unless a swing is in progress. It clears the state, stops the load sound
    /// and particles on every client, and kills a running charge.
    /// </summary>
    public bool CancelInteraction()
    {
        if (isOwned)
        {
            if (_inInteraction) return false;

            _inInteraction = false;
            _used = false;

            _loaded = false;
            CmdStartLoadingHammer(false);
            CmdFinishedLoadingHammer(false);

            if (_loadHammerCoroutine != null)
            {
                StopCoroutine(_loadHammerCoroutine);
                _loadHammerCoroutine = null;
            }
            

            AudioManager.instance.PlayOneShot(FMODEvent.instance.putDownHammer, default(Vector3));
            GameUI.instance.ShowUsableCanvas(EUSABLE.NONE);
            ContextTutorial.Instance.HideToolTip();

            StartCoroutine(OnCancelInteractionIk());
            return true;
        }
        return false;
    }

    /// <summary>
    /// The hammer is reparented to the hand halfway through the arm's move toward the hand rest.
    /// </summary>
    private IEnumerator StartInteractIKCo()
    {
        Player.LocalPlayer.PlayerArmIK.StartArmTarget(hammerHandRestTr, onInteractTime);
        yield return new WaitForSeconds(onInteractTime / 2);
        Player.LocalPlayer.SetParent(gameObject, EPARENT_TYPE.HAND);
    }

    private IEnumerator OnCancelInteractionIk()
    {
        Player.LocalPlayer.PlayerArmIK.ResetArmTarget(onResetInteractionTime);
        yield return new WaitForSeconds(onInteractTime / 2);
        Player.LocalPlayer.SetParent(gameObject, EPARENT_TYPE.REST);
    }

    /// <summary>
    /// For example, with 3 types, index 0 and value -1 gives -1, which wraps to 3 + -1 = 2, and 2 %
    /// 3 = 2. Index 2 with value 1 gives 3 % 3 = 0. The float is truncated, so a value of 0.6
    /// changes nothing. The index is cast straight to EHammerType.
    /// </summary>
    [Command]
    private void CmdSelectHammer(float value)
    {
        hammerIndex += (int)value;
        if (hammerIndex < 0)
        {
            hammerIndex = hammersPicto.Count + hammerIndex;
        }
        hammerIndex %= hammersPicto.Count;
        _hammerType = (EHammerType)Mathf.Abs(hammerIndex);
        TargetHammerSelected();
    }

    /// <summary>
    /// Plays the toggle sound only on the client that owns the hammer.
    /// </summary>
    [TargetRpc]
    private void TargetHammerSelected()
    {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.hammerToggle, default(Vector3));
    }

    /// <summary>
    /// Invoked by syncvar hook
    /// </summary>
    private void UpdatedHammerIndex(EHammerType oldValue, EHammerType newValue)
    {
        // update hammer type
        OnSelectHammer?.Invoke(newValue);
        SelectHammer(newValue);
    }

    /// <summary>
    /// Keeps the x offset and sets y from the table. Tooltips are shown only to the judge.
    /// </summary>
    private void SelectHammer(EHammerType hammerType)
    {
        var value = hammersPicto[hammerType];
        hammerMat.mainTextureOffset = new Vector2(hammerMat.mainTextureOffset.x, value);

        if (Player.LocalPlayer.playerRole != ERole.JUDGE) return; // Do not show ui if not judge
        switch (hammerType)
        {
            case EHammerType.Witness:
                ContextTutorial.Instance.ShowToolTip("HAMMER_WITNESS");
                break;

            case EHammerType.Speech:
                ContextTutorial.Instance.ShowToolTip("HAMMER_SPEECH");
                break;

            case EHammerType.Decide:
                ContextTutorial.Instance.ShowToolTip("HAMMER_DECIDE");
                break;
        }
    }

    /// <summary>
    /// The arm moves only when a target transform exists. The callback still fires after onUseTime
    /// either way.
    /// </summary>
    private IEnumerator UseHammer(Transform armTr, Action callback)
    {
        if (armTr != null)
            Player.LocalPlayer.PlayerArmIK.StartArmTarget(armTr, onUseTime);
        yield return new WaitForSeconds(onUseTime);
        callback.Invoke();
    }

    /// <summary>
    /// Shakes the camera and moves the arm to the load pose for onLoadTime. After that the hammer
    /// counts as loaded and the finish effects are broadcast.
    /// </summary>
    public IEnumerator LoadHammer(Transform hammerTr)
    {
        CmdStartLoadingHammer(true);
        Player.LocalPlayer.CustomPlayerCameraFPS.StartShakeCamera(amplitude, frequency, shakeTime, false, false);
        Player.LocalPlayer.PlayerArmIK.StartArmTarget(hammerTr, onLoadTime);
        yield return new WaitForSeconds(onLoadTime);
        _loaded = true;
        CmdFinishedLoadingHammer(true);
    }

    /// <summary>
    /// Runs on the server and relays the start or stop to every client.
    /// </summary>
    [Command]
    private void CmdStartLoadingHammer(bool start)
    {
        RpcStartLoadingHammer(start);
    }

    [ClientRpc]
    private void RpcStartLoadingHammer(bool start)
    {
        if (start)
        {
            loadEvent.Play();
        }
        else
        {
            loadEvent.Stop();
        }
    }


    [Command]
    private void CmdFinishedLoadingHammer(bool start)
    {
        RpcFinishedLoadingHammer(start);
    }

    [ClientRpc]
    private void RpcFinishedLoadingHammer(bool start)
    {
        if (start)
        {
            loadFX.Play();
            loadFinishEvent.Play();
        }
        else
        {
            loadFX.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            loadFinishEvent.Stop();
        }
    }

    /// <summary>
    /// The callback fires after a fifth of onResetHammerTime, while the arm is still returning.
    /// </summary>
    private IEnumerator ResetHammer(Action callback)
    {
        Player.LocalPlayer.PlayerArmIK.StartArmTarget(hammerHandRestTr, onResetHammerTime);
        yield return new WaitForSeconds(onResetHammerTime/5);
        _used = false;
        _loaded = false;
        callback.Invoke();
    }

    /// <summary>
    /// Never set back to null, so once any reset has run, Play takes its stop branch every time.
    /// </summary>
    private Coroutine ResetHammerCo;

    /// <summary>
    /// Stopping a pending reset clears _inInteraction, so a new charge can start at once.
    /// Otherwise, during a swing, _used is still set but no charge starts.
    /// </summary>
    public bool Play()
    {
        if (_used) return false; // used already

        _used = true;
        if (ResetHammerCo != null)
        {
            StopCoroutine(ResetHammerCo);
            _inInteraction = false;
        }
        if (!_inInteraction)
        {
            _loadHammerCoroutine = StartCoroutine(LoadHammer(hammerLoadTr));
        }
        return true;
    }

    /// <summary>
    /// Ends a charge whether or not it completed. Without a tool target the hammer just resets.
    /// With one, the target is stored and UseTool strikes using whatever _loaded holds at that
    /// moment.
    /// </summary>
    public void Cancel()
    {
        if(_loadHammerCoroutine != null) StopCoroutine(_loadHammerCoroutine);
        CmdFinishedLoadingHammer(false);

        CmdStartLoadingHammer(false);

        if (!Player.LocalPlayer.PlayerInteraction.ToolInteraction(out var interactionTool))
        {
            Player.LocalPlayer.CustomPlayerCameraFPS.StopCameraShake();
            ResetHammerCo = StartCoroutine(ResetHammer(() => { _loaded = false; _used = false; }));
            _loadHammerCoroutine = null;
            return;
        }

        Player.LocalPlayer.CustomPlayerCameraFPS.StopCameraShake();

        _toolInteractable = interactionTool;
        _inInteraction = true;

        UseTool();
    }

    public void PlaySound()
    {
    }

    public void UseTool()
    {
        // Relies on Unity's bool conversion of Transform, so a destroyed transform also yields
        // null.
        Transform armTr = _toolInteractable.InteractionTr ? _toolInteractable.InteractionTr : null;
        StartCoroutine(UseHammer(armTr, () =>
        {
            // The target reads _loaded and _hammerType before ResetHammer clears the flags.
            _toolInteractable.Interact(_loaded, _hammerType);
            ResetHammerCo = StartCoroutine(ResetHammer(() =>{
                _loaded = false;
                _used = false;
                _inInteraction = false;
            }));
        }));
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// Highlights the hammer only for the judge, and only when the player has no current
    /// interaction.
    /// </summary>
    public void Hover()
    {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null) return;
        if (Player.LocalPlayer.playerRole != ERole.JUDGE) return;

        ContextTutorial.Instance.ShowToolTip("HAMMER");

        Outline.OutlineWidth = 5;
    }

    /// <summary>
    /// The input value's sign picks the direction. Its truncated integer part is the step size.
    /// </summary>
    public void Select(float value)
    {
        CmdSelectHammer(value);
    }
}
