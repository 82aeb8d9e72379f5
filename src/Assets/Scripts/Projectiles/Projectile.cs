/*
 * Runs a networked throwable on Mirror. The server's Initialize sets synced owner data and type,
 * whose hooks on clients find the matching PaperBallSpawner and switch which child model and
 * IProjectilePhysics is active. The owning client picks it up with Interact, which parents it to
 * the FPS camera, and cycles the type with Select through a command. Play starts the child
 * physics, asks the spawner for a replacement and has the server mark it played and reparent it on
 * every client. FixedUpdate then drives the flight until the first collision, which the owner
 * reports to the server so it can hit a player and notify all clients.
 */
using DG.Tweening;
using Mirror;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Projectile : NetworkBehaviour, Interactable, IPlayableObject, IHoverable
{
    public float InteractionDelay { get; set; }
    public bool Used { get; set; }
    public bool UsableOnce { get; set; }
    public Outline Outline { get => _outline; }
    private Rigidbody _rb;
    private Collider _collider;
    private Transform initialParent;
    /// <summary>
    /// Scene object named PaperBallBin that thrown projectiles are moved under; Awake fails if it
    /// is missing.
    /// </summary>
    Transform playedParent;
    private Outline _outline;
    private bool _hasCollided;
    private bool isReady;
    /// <summary>
    /// Server-side selection index; only its result, currentProjectileType, is synced.
    /// </summary>
    int projectileIndex;

    private PaperBallSpawner _spawner;
    /// <summary>
    /// Passed to the spawner in Play to say which slot needs a new projectile.
    /// </summary>
    [SyncVar]
    private int parentIndex;

    private IProjectilePhysics projectilePhysics;

    [SerializeField]
    private Vector3 holdingOffset;

    [SerializeField]
    List<GameObject> projectiles;

    [ReadOnlyAttribute, SerializeField, SyncVar(hook = nameof(UpdatedOwnerData))]
    private OwnerData ownerData;

    [ReadOnlyAttribute, SerializeField, SyncVar(hook = nameof(UpdatedProjectileIndex))]
    private EPROJECTILE_TYPE currentProjectileType;

    [SyncVar]
    private bool isPlayed;

    private void Awake()
    {
        playedParent = GameObject.Find("PaperBallBin").transform;
        _rb = GetComponent<Rigidbody>();
        _rb.isKinematic = true;
        _outline = GetComponent<Outline>();
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        // Defaults to the first child's physics until the type hook runs; the list order must
        // match EPROJECTILE_TYPE values, since SelectProjectile casts the type to a list index.
        projectilePhysics = projectiles[0].GetComponent<IProjectilePhysics>();
        projectilePhysics.SetRigidBody();
    }

    private void FixedUpdate()
    {
        // Used is not synced, so only the client that called Play steps the flight here.
        if (projectilePhysics != null && Used && !_hasCollided)
        {
            projectilePhysics.UpdatePhysics();
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // isPlayed is set by the server, so touches before the throw is confirmed are ignored, and
        // _hasCollided makes each throw react only once.
        if (!isPlayed) return;
        if (_hasCollided) return;
        _hasCollided = true;

        if (isOwned)
        {
            // Only player hits send the object; other surfaces send just their tag.
            GameObject go = other.gameObject.CompareTag("Player") ? other.gameObject : null;
            CmdHit(go, other.gameObject.tag);
        }
    }

    [Command]
    void CmdHit(GameObject other, string tag)
    {
        if (other != null)
        {
            // The server applies a fixed 0.2 hit to the struck player before telling all clients
            // to run the collision response.
            other.GetComponent<PlayerCollision>().Hit(0.2f);
        }

        RpcCollided(tag);
    }

    [ClientRpc]
    void RpcCollided(string tag)
    {
        if (projectilePhysics != null)
        {
            projectilePhysics.CollisionManagement(tag);
        }
    }

    #region Interactable

    public Interactable Interact()
    {
        // isReady becomes true only once the owner-data hook has looked up the spawner.
        if (!isOwned || Used || !isReady) return null;

        _hasCollided = false;

        Transform cameraTransform = Player.LocalPlayer.CustomPlayerCameraFPS.transform;
        AudioManager.instance.PlayOneShot(FMODEvent.instance.takePaperBall, new Vector3());

        // Moving to the camera before parenting and then adding holdingOffset to the local
        // position puts the offset in camera space.
        transform.position = cameraTransform.position;
        transform.SetParent(cameraTransform);

        transform.localPosition += holdingOffset;
        transform.localRotation = Quaternion.identity;

        GameUI.instance.ShowUsableCanvas(EUSABLE.USABLESWITCH);

        return this;
    }

    public bool CancelInteraction()
    {
        if (!isOwned) return false;
        // Resets the type to the first entry on the server, so a projectile that is put down comes
        // back as the default.
        CmdForceProjectileIndex(0);

        // initialParent is the stand recorded by SetPosition.
        transform.SetParent(initialParent);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        GameUI.instance.ShowUsableCanvas(EUSABLE.NONE);
        

        return true;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    #endregion
    #region Projectile Selection
    public void Select(float value)
    {
        CmdSelectProjectile(value);
    }

    [Command]
    void CmdSelectProjectile(float value)
    {
        // The float is truncated, so steps between -1 and 1 change nothing. With three entries,
        // index 0 and value -1 gives -1, then 3 + -1 = 2, then 2 % 3 = 2; index 2 and value 1
        // gives 3 % 3 = 0. A step of -4 from 0 gives -1, which stays -1 after the modulo and
        // becomes 1 through Mathf.Abs.
        projectileIndex += (int)value;

        if (projectileIndex < 0)
        {
            projectileIndex = projectiles.Count + projectileIndex;
        }

        projectileIndex %= projectiles.Count;
        currentProjectileType = (EPROJECTILE_TYPE)Mathf.Abs(projectileIndex);
    }

    [Command]
    private void CmdForceProjectileIndex(int index)
    {
        projectileIndex = index;

        projectileIndex %= projectiles.Count;
        currentProjectileType = (EPROJECTILE_TYPE)Mathf.Abs(projectileIndex);
    }

    private void UpdatedProjectileIndex(EPROJECTILE_TYPE oldValue, EPROJECTILE_TYPE newValue)
    {
        SelectProjectile(oldValue, newValue);
    }

    private void SelectProjectile(EPROJECTILE_TYPE oldValue, EPROJECTILE_TYPE newValue)
    {
        // Hides the old child and shows the new one, then re-fetches the physics so FixedUpdate
        // and collisions use the selected type.
        projectiles[(int)oldValue].SetActive(false);
        projectiles[(int)newValue].SetActive(true);

        projectilePhysics = projectiles[(int)newValue].GetComponent<IProjectilePhysics>();
        projectilePhysics.SetRigidBody();
    }

    #endregion

    public bool Play()
    {
        if (!isOwned || Used) return false;
        // Set first so a second Play on this client returns false.
        Used = true;

        Player.LocalPlayer.PlayerInteraction.currentInteraction = null;
        if (projectilePhysics != null)
        {
            projectilePhysics.StartPhysics();
        }

        // Asks the spawner found by the owner-data hook for a replacement at this projectile's
        // slot.
        _spawner.SpawnPaperBall(parentIndex);

        GameUI.instance.ShowUsableCanvas(EUSABLE.NONE);

        Player.LocalPlayer.PlayInteractable(gameObject);

        CmdProjectilePlayed(Player.LocalPlayer.playerRole);

        return true;
    }

    [Command]
    void CmdProjectilePlayed(ERole playerRole)
    {
        GameManager.instance?.Stat_ProjectileUsed(playerRole);
        // Once this reaches clients, OnCollisionEnter starts reacting; the RPC then moves the
        // projectile under the bin on every client.
        isPlayed = true;
        RpcProjectilePlayer();
    }

    [ClientRpc]
    void RpcProjectilePlayer()
    {
        transform.SetParent(playedParent);
    }

    public void Cancel()
    {

    }

    public void PlaySound()
    {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.throwPaperBall, transform.position);
    }

    public void Hover()
    {
        if (Used) return;
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null) return;

        // Only the local player whose role and emplacement match the owner sees the outline and
        // tooltip.
        if (Player.LocalPlayer.playerRole != ownerData.role ||
            Player.LocalPlayer.emplacementIndex != ownerData.emplacementIndex) return;

        ContextTutorial.Instance.ShowToolTip("BALLS");
        Outline.OutlineWidth = 5;
    }

    public void UnHover()
    {
        if (Player.LocalPlayer.playerRole != ownerData.role ||
            Player.LocalPlayer.emplacementIndex != ownerData.emplacementIndex) return;

        ContextTutorial.Instance.HideToolTip();
        Outline.OutlineWidth = 0;
    }

    public void Initialize(ERole role, int emplacementIndex, int parentIndex)
    {
        Used = false;

        // These SyncVar writes fire UpdatedOwnerData and UpdatedProjectileIndex on clients when
        // the values change.
        this.parentIndex = parentIndex;
        ownerData = new OwnerData { role = role, emplacementIndex = emplacementIndex };
        this.currentProjectileType = EPROJECTILE_TYPE.BALL;
    }

    void UpdatedOwnerData(OwnerData oldValue, OwnerData newValue)
    {
        // Picks the spawner with the same role and emplacement as the owner; null if none matches.
        _spawner = FindObjectsByType<PaperBallSpawner>(FindObjectsSortMode.None).FirstOrDefault(x => x.role == newValue.role && x.emplacementIndex == newValue.emplacementIndex);
        isReady = true;
    }

    public void SetPosition(Transform parent)
    {
        transform.SetParent(parent);
        // Recorded as the resting place that CancelInteraction returns to.
        initialParent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        _rb = GetComponent<Rigidbody>();
        // Kinematic so the projectile stays on its stand until thrown.
        _rb.isKinematic = true;
        _outline = GetComponent<Outline>();
    }
}
