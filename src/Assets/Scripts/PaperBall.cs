/*
 * A networked paper ball that players of one role can pick up and throw. When the role SyncVar
 * arrives, the hook finds the spawner for that role and makes the ball usable. Once the player is
 * initialised, a local player with a matching role claims authority over it. Interact holds the
 * ball in front of the FPS camera and CancelInteraction puts it back in its slot. Play releases it
 * with an impulse, marks it used, asks the spawner to refill the same slot and reports the throw
 * to the server. A hit is sent when the ball touches a player on its first collision after pickup.
 */
using System.Linq;
using UnityEngine;
using Mirror;
using UnityEngine.UI;

public class PaperBall : NetworkBehaviour, Interactable, IPlayableObject, IHoverable, IOwnable
{
    /// <summary>
    /// The hook runs on clients when role changes, and that is the only place the spawner and
    /// canBeUsed are set.
    /// </summary>
    [SerializeField, SyncVar(hook = nameof(UpdatedRole))] private ERole role;
    [SerializeField, ReadOnly, SyncVar] private bool _used;
    [SerializeField] private bool usableOnce = true;
    [SerializeField] private float force = 100f;
    [SerializeField] private float stretch = 1.2f;
    /// <summary>
    /// Stays false until the role hook has run, so Interact refuses a ball whose spawner has not
    /// been looked up yet.
    /// </summary>
    [SerializeField, ReadOnly] private bool canBeUsed = false;
    private Outline _outline;

    private Transform initialParent;
    private Transform playedParent;
    private Rigidbody _rb;
    private Collider _collider;
    [SerializeField] private Vector3 offset;
    /// <summary>
    /// Index of this ball's slot in the spawner; Play hands it back so the spawner refills that
    /// same slot.
    /// </summary>
    [SyncVar] private int parentIndex;
    
    private PaperBallSpawner _spawner;
    /// <summary>
    /// Reset by Interact and set after any collision, so only the first contact after pickup can
    /// count as a hit.
    /// </summary>
    [SyncVar, ReadOnly, SerializeField] private bool _hasCollided;
    
    public bool Used => _used;
    public bool UsableOnce => usableOnce;
    public float InteractionDelay { get; set; }
    public Outline Outline => _outline;
    public void Awake()
    {
        // Home parent for CancelInteraction; SetPosition later replaces it.
        initialParent = transform.parent;
        // Thrown balls are moved under this object, which is looked up by name.
        playedParent = GameObject.Find("PaperBallBin").transform;
        _rb = GetComponent<Rigidbody>();
        // Kept kinematic while resting or held, so physics does not move the ball until Play.
        _rb.isKinematic = true;
        _outline = GetComponent<Outline>();
    }

    private void Start()
    {
        // Player.LocalPlayer may not exist yet at Start, so subscribing waits for it.
        StartCoroutine(SubscribeToPlayer());
    }

    void OnDisable()
    {
        // Guarded because the local player may already be gone when this object is disabled.
        if (Player.LocalPlayer)
            Player.LocalPlayer.OnInitPlayer -= OnPlayerInit;
    }

    System.Collections.IEnumerator SubscribeToPlayer()
    {
        // Checked once per frame until the local player is set.
        yield return new WaitUntil(() => Player.LocalPlayer != null);
        Player.LocalPlayer.OnInitPlayer += OnPlayerInit;
    }
    
    private void OnPlayerInit()
    {
        // Only the player whose role matches asks for authority.
        if (Player.LocalPlayer.playerRole == role)
            Player.LocalPlayer.AssignAuthority(this.netIdentity);
    }

    public bool CanBeOwnedBy(Player player) => player.playerRole == role;
    
    public void Hover()
    {
        // Hover does nothing once the ball is thrown, while another interaction is running, or for
        // a player of another role.
        if (_used) return;
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null)
        {
            return;
        }
        if (Player.LocalPlayer.playerRole != role)
        {
            return;
        }
        ContextTutorial.Instance.ShowToolTip("BALLS");
        _outline.OutlineWidth = 5f;
    }

    public void UnHover()
    {
        if (Player.LocalPlayer.playerRole != role)
        {
            return;
        }
        ContextTutorial.Instance.HideToolTip();
        _outline.OutlineWidth = 0f;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public Interactable Interact()
    {
        // Needs authority, an unthrown ball and a completed role hook.
        if (!isOwned || _used || !canBeUsed) return null;

        _hasCollided = false;
        Transform cameraTr = Player.LocalPlayer.CustomPlayerCameraFPS.transform;
        AudioManager.instance.PlayOneShot(FMODEvent.instance.takePaperBall, new Vector3());
        // The ball is moved to the camera position first, then parented to the camera, so the
        // offset is added in camera-local space.
        transform.position = cameraTr.position;
        transform.SetParent(cameraTr);
        transform.localPosition += offset;
        
        GameUI.instance.ShowUsableCanvas(EUSABLE.USABLESWITCH);
        return this;
    }

    public bool CancelInteraction()
    {
        if (!isOwned) return false;
        transform.SetParent(initialParent);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        
        GameUI.instance.ShowUsableCanvas(EUSABLE.NONE);
        return true;
    }

    public void Select(float f)
    {
        return;
    }

    public bool Play()
    {
        // This check stops a ball from being thrown twice.
        if (!isOwned || _used) return false;
        _used = true;
        // Clears the held interaction so the player no longer holds the ball.
        Player.LocalPlayer.PlayerInteraction.currentInteraction = null;
        transform.SetParent(playedParent);
        _rb.isKinematic = false;
        Vector3 dir = Player.LocalPlayer.CustomPlayerCameraFPS.transform.forward;
        // The impulse is force times fixedDeltaTime along the camera forward; with force 100 and a
        // step of 0.02 this gives an impulse of 2.
        _rb.AddForce(force * dir * Time.fixedDeltaTime, ForceMode.Impulse);

        _spawner.SpawnPaperBall(parentIndex);

        GameUI.instance.ShowUsableCanvas(EUSABLE.NONE);
        Player.LocalPlayer.PlayInteractable(gameObject);
        
        // The Command records the throw stat on the server; the null-conditional skips it when
        // GameManager.instance is null.
        CmdPaperBallPlayed(Player.LocalPlayer.playerRole);
        return true;
    }

    [Command]
    void CmdPaperBallPlayed(ERole playerRole)
    {
        GameManager.instance?.Stat_ProjectileUsed(playerRole);
    }


    public void Cancel()
    {
    }

    public void PlaySound()
    {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.throwPaperBall, transform.position);
    }

    private void OnCollisionEnter(Collision other)
    {
        // On ground contact, damping of 3 makes the ball slow down and stop rolling.
        if (other.collider.CompareTag("GROUND"))
        {
            _rb.linearDamping = 3;
            _rb.angularDamping = 3;
        }

        // Because _hasCollided is set after every collision, a ball that touches the ground first
        // will not register a later player hit.
        if (other.collider.CompareTag("Player") && !_hasCollided)
        {
            CmdHit(other.transform);
        }
        
        _hasCollided = true;
    }

    /// <summary>
    /// Runs on the server and passes stretch (1.2 by default) to the hit player's PlayerCollision.
    /// </summary>
    [Command] void CmdHit(Transform other)
    {
        other.GetComponent<PlayerCollision>().Hit(stretch);
    }

    /// <summary>
    /// Setting role here changes the SyncVar, which starts the UpdatedRole hook on clients.
    /// </summary>
    public void Initialize(ERole role, int parentIndex)
    {
        _used = false;
        this.parentIndex = parentIndex;
        this.role = role;
    }

    /// <summary>
    /// Records the given parent as home but leaves the current parent unchanged; the zeroed local
    /// pose is relative to the current parent.
    /// </summary>
    public void SetPosition(Transform parent)
    {
        initialParent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        // Gets the Rigidbody and Outline again and makes the ball kinematic, so it rests in its
        // slot.
        _rb = GetComponent<Rigidbody>();
        _rb.isKinematic = true;
        _outline = GetComponent<Outline>();
    }

    void UpdatedRole(ERole oldRole, ERole newRole)
    {
        // Picks the first spawner whose role matches; the search is unsorted, so if several share
        // a role, any of them may be chosen.
        _spawner = FindObjectsByType<PaperBallSpawner>(FindObjectsSortMode.None).FirstOrDefault(x => x.role == newRole);
        canBeUsed = true;
    }
}
