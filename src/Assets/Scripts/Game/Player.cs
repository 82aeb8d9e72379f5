/*
 * Drives one networked courtroom player from lobby entry to in-game role and back: on the local
 * client it joins the lobby through server commands, sets up voice chat, and later switches
 * between first- and third-person cameras. The server validates lobby joins, role picks and
 * readiness through LobbyManager and mirrors the results into SyncVars and a spawned lobby UI
 * object, while TargetRpcs echo choices back to the owning client's LobbyUI. InitializePlayer must
 * run once the game scene exists; it caches and enables only the role-specific components, snaps
 * the player to a named seat, and later ResetAll undoes that per-game state. Stun, writing,
 * drawing and typing methods share the FPSMode flag and the animator, using SetFPSMode as the
 * single path for camera changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Dissonance;
using Dissonance.Integrations.MirrorIgnorance;
using FMODUnity;
using Mirror;
using Steamworks;
using Unity.Cinemachine;
using UnityEngine;

public class Player : NetworkBehaviour
{
    /// <summary>
    /// Set only in OnStartClient for the object whose isLocalPlayer is true, so other scripts can
    /// reach the local client's player without a lookup.
    /// </summary>
    public static Player LocalPlayer;

    //Components
    private PlayerControls _controls;
    private PlayerAttorney _playerAttorney;
    private PlayerJudge _playerJudge;
    private PlayerJuror _playerJuror;
    private PlayerJournalist _playerJournalist;
    private PlayerWitness _playerWitness;
    private PlayerBailiff _playerBailiff;
    private PlayerAnimationEvent playerAnimationEvent;
    private StunHandler _stunHandler;
    private Stunner _stunner;
    private PlayerStunInteractable _playerStunInteractable;
    private PlayerCollision _playerCollision;
    private PlayerLookIk playerLookIk;
    private PlayerArmIK _playerArmIk;
    private PlayerCustomisation _playerCustomisation;
    private PlayerInteraction _playerInteraction;
    private PlayerCanvas _playerCanvas;
    private PlayerLipsync _playerLipsync;
    private PlayerEmote _playerEmote;
    private SpecEmote _specEmote;
    public CustomPlayerCamera CustomPlayerCameraFPS
    {
        get
        {
            return customPlayerCameraFPS;
        }
    }
    public CustomPlayerCamera CustomPlayerCameraTPS
    {
        get
        {
            return customPlayerCameraTPS;
        }
    }
    /// <summary>
    /// Current camera state; SetFPSMode compares against it to skip redundant switches and flips it
    /// before the switch coroutine starts.
    /// </summary>
    [ReadOnly]
    public bool FPSMode = true;

    [SerializeField]
    private NetworkAnimator _networkAnimator;

    [Header("Cameras")]
    [SerializeField]
    private CustomPlayerCamera customPlayerCameraFPS;

    [SerializeField]
    private CustomPlayerCamera customPlayerCameraTPS;
    /// <summary>
    /// Orbital target offset captured once on the local client so InitializePlayer can restore it
    /// before the judge bump is applied again in a later game.
    /// </summary>
    private Vector3 cameraTpsInitialTargetOffet;
    /// <summary>
    /// Becomes true at the end of InitializePlayer.
    /// </summary>
    bool isPlayerInit = false;

    /// <summary>
    /// Renderers of the player's own head; hidden in first-person after the camera blend and shown
    /// again in third-person.
    /// </summary>
    public List<GameObject> headObjects = new List<GameObject>();

    public event Action OnInitPlayer;
    [Header("Lobby")]
    [SyncVar] [ReadOnly] public ulong steamID;
    [SyncVar]
    bool hasJoined;

    [SerializeField] private GameObject playerUiPrefab;

    [SyncVar] [ReadOnly]
    public ERole playerRole;

    /// <summary>
    /// Server-side writes reach clients, where UpdatedKickedStatus makes the owning client leave.
    /// </summary>
    [SyncVar(hook = nameof(UpdatedKickedStatus))]
    bool isKicked;

    /// <summary>
    /// Stays -1 until the server accepts a lobby join; used as the seat number for role selection
    /// and jury placement.
    /// </summary>
    [SyncVar] [ReadOnly]
    public int emplacementIndex = -1;

    /// <summary>
    /// Lobby UI object spawned by the server for this player; the server reads it back in role and
    /// ready commands.
    /// </summary>
    [SyncVar] [ReadOnly]
    public GameObject playerUiGo;

    [Header("Voice")]
    [SyncVar(hook = nameof(UpdatedMuteStatus))]
    public bool isMuted;

    /// <summary>
    /// Filled by the owning client through CmdSetDissonancePlayerID; its hook looks up the matching
    /// voice state on each client.
    /// </summary>
    [SyncVar(hook = nameof(UpdatedDissonancePlayerID)), ReadOnly]
    public string dissonancePlayerId;

    [SerializeField] private GameObject voicePlayerUiPrefab;

    /// <summary>
    /// Voice state delivered asynchronously by VoiceManager; Update reads it every frame once set.
    /// </summary>
    [ReadOnly] public VoicePlayerState _voicePlayerState;

    /// <summary>
    /// Shown only while in first-person and hidden when switching to third-person or on reset.
    /// </summary>
    public GameObject JurorChair { get; set; }

    
    [Header("Additionnal Props")]
    [SerializeField]
    private GameObject pencil;

    [Header("Transform")]
    [SerializeField]
    private Transform spineTr;
    public Transform SpineTr
    {
        get
        {
            return spineTr;
        }
    }

    /// <summary>
    /// Moved to the FPS Layer for the local player only, so the first-person culling mask can treat
    /// it separately.
    /// </summary>
    [SerializeField]
    private GameObject hideHoleObj;

    public PlayerCustomisation PlayerCustomisation
    {
        get
        {
            return _playerCustomisation;
        }
    }

    public PlayerControls Controls { get { return _controls; } }

    public PlayerLookIk PlayerLookIk
    {
        get
        {
            return playerLookIk;
        }
    }

    public PlayerArmIK PlayerArmIK
    {
        get
        {
            return _playerArmIk;
        }
    }

    public StunHandler PlayerStun
    {
        get
        {
            return _stunHandler;
        }
    }
    public Stunner Stunner
    {
        get 
        { 
            return _stunner; 
        }
    }

    public PlayerInteraction PlayerInteraction
    {
        get { return _playerInteraction; }
    }

    public PlayerStunInteractable PlayerStunInteractable
    {
        get
        {
            return _playerStunInteractable;
        }
    }

    public PlayerLipsync PlayerLipsync
    {
        get { return _playerLipsync; }
    }

    public PlayerEmote PlayerEmote
    {
        get
        {
            return _playerEmote;
        }
    }
    public SpecEmote SpecEmote
    {
        get
        {
            return _specEmote;
        }
    }
    public NetworkAnimator NetworkAnimator
    {
        get
        {
            return _networkAnimator;
        }
    }

    /// <summary>
    /// Setting this on the server changes the SyncVar, which fires UpdatedKickedStatus on clients.
    /// </summary>
    public bool IsKicked
    {
        get
        {
            return isKicked;
        }
        set
        {
            isKicked = value;
        }
    }

    public PlayerAttorney PlayerAttorney
    {
        get
        {
            return _playerAttorney;
        }
    }

    public PlayerJudge PlayerJudge
    {
        get
        {
            return _playerJudge;
        }
    }

    public PlayerJuror PlayerJuror
    {
        get
        {
            return _playerJuror;
        }
    }

    public PlayerJournalist PlayerJournalist
    {
        get
        {
            return _playerJournalist;
        }
    }

    public PlayerWitness PlayerWitness
    {
        get
        {
            return _playerWitness;
        }
    }

    public PlayerBailiff PlayerBailiff
    {
        get { return _playerBailiff; }
    }

    public PlayerAnimationEvent PlayerAnimationEvent
    {
        get
        { 
            return playerAnimationEvent; 
        }
    }


    #region CLIENT
    /// <summary>
    /// Runs on every client for every player object; the lobby join, voice setup, audio listener
    /// and camera capture happen only for the local player, while the customisation and
    /// animation-event references are cached for all instances.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        
        if(isLocalPlayer)
        {
            // Je set mon local player sur le player courant
            LocalPlayer = this;

            // SI on est deja inscant, on jump pour rejouer
            if (GameManager.instance) LeaveLobby();

            // The Steam ID of this machine's user is sent to the server, which stores it on the
            // player.
            ulong steamID = SteamUser.GetSteamID().m_SteamID;
            
            JoinLobby(steamID);

            // Voice com
            StartCoroutine(StartVoiceCom(steamID));

            GetComponent<StudioListener>().enabled = true;

            // Read before InitializePlayer can change it, giving the baseline that each new game
            // restores.
            this.cameraTpsInitialTargetOffet = this.customPlayerCameraTPS.GetComponent<CinemachineOrbitalFollow>().TargetOffset;

            hideHoleObj.layer = LayerMask.NameToLayer("FPS Layer");
        }

        _playerCustomisation = GetComponent<PlayerCustomisation>();
        playerAnimationEvent = GetComponentInChildren<PlayerAnimationEvent>();
    }

    /// <summary>
    /// Waits frame by frame while the Dissonance integration's PlayerId is still empty, then sends
    /// both voice commands; sending earlier would register an empty id on the server.
    /// </summary>
    public IEnumerator StartVoiceCom(ulong steamID)
    {
        MirrorIgnorancePlayer mirrorIg = GetComponent<MirrorIgnorancePlayer>();
        yield return new WaitWhile(() => mirrorIg.PlayerId == string.Empty);

        SetDissonancePlayerID(steamID, mirrorIg.PlayerId);
    }

    /// <summary>
    /// Both commands go to the server: one writes the SyncVar that every client hooks, the other
    /// spawns the voice UI owned by this client.
    /// </summary>
    public void SetDissonancePlayerID(ulong steamID, string trackerPlayerId)
    {
        CmdSetDissonancePlayerID(trackerPlayerId);
        CmdSpawnVoiceUi(steamID, trackerPlayerId);
    }

    /// <summary>
    /// Runs on clients when the server changes isMuted; only attorneys have the component, so other
    /// roles skip both calls through the null checks.
    /// </summary>
    public void UpdatedMuteStatus(bool oldValue, bool newValue)
    {
        _playerAttorney?.UpdateSireneMuteStatus(newValue);

        _playerAttorney?.UpdateSireneTurnStatus(false);
    }

    [Command]
    void CmdSetDissonancePlayerID(string trackerPlayerId)
    {
        dissonancePlayerId = trackerPlayerId;
    }

    /// <summary>
    /// The voice state lookup is a coroutine, so _voicePlayerState stays null until VoiceManager
    /// calls back; Update ignores the player until then.
    /// </summary>
    void UpdatedDissonancePlayerID(string oldId, string newID)
    {
        StartCoroutine(VoiceManager.instance.GetPlayerState(newID, state =>
        {
            _voicePlayerState = state;
        }));
    }

    /// <summary>
    /// The UI object is spawned with this client as owner and only then initialised with the Steam
    /// and voice ids.
    /// </summary>
    [Command]
    void CmdSpawnVoiceUi(ulong steamID, string playerID)
    {
        GameObject go = Instantiate(voicePlayerUiPrefab);
        NetworkServer.Spawn(go, connectionToClient);
        go.GetComponent<VoicePlayerUI>().Initialize(steamID, playerID);
    }

    /// <summary>
    /// Needs both the voice state and the canvas, which InitializePlayer assigns, so speech
    /// indicators only start once the player is in the game scene.
    /// </summary>
    void Update()
    {
        if (_voicePlayerState != null && _playerCanvas)
        {
            _playerCanvas.UpdatedSpeechDetected(_voicePlayerState.IsSpeaking);
        }
    }

    #endregion

    #region SERVER
    void JoinLobby(ulong steamID)
    {
        CmdJoinLobby(steamID);
    }

    /// <summary>
    /// LobbyManager decides whether the join succeeds and picks the seat index and role; on failure
    /// none of the SyncVars change and no UI is spawned.
    /// </summary>
    [Command]
    void CmdJoinLobby(ulong steamID)
    {
        if (LobbyManager.instance.JoinLobby(this.connectionToClient, out var index, out var role))
        {
            this.steamID = steamID;

            // The lobby UI object is spawned owned by the joining client and then given the Steam
            // ID and initial role.
            GameObject go = Instantiate(playerUiPrefab);
            NetworkServer.Spawn(go, this.connectionToClient);
            
            playerUiGo = go;
            playerUiGo.GetComponent<PlayerLobbyUI>().SetSteamId(steamID);
            playerUiGo.GetComponent<PlayerLobbyUI>().SelectRole(role, index);

            playerRole = role;
            // TargetRpc, so only the joining client's LobbyUI hears about the assigned role.
            TargetSelectRole(role);
            emplacementIndex = index;
            
            hasJoined = true;

        }
    }

    #endregion

    #region CLIENT

    /// <summary>
    /// Seats up to 7 are cast directly to a role value and any higher seat counts as a juror; for
    /// example seat 3 becomes (ERole)3 and seat 9 becomes JURORS.
    /// </summary>
    public void SelectRole(int newEmplacement)
    {
        ERole role = newEmplacement <= 7 ? (ERole)newEmplacement : ERole.JURORS;
        CmdSelectRole(role, newEmplacement);
    }

    public void SelectRandomRole()
    {
        // Readiness is cleared before the random pick is requested, so a player is never left
        // ready on a seat they did not choose.
        CmdPlayerReady(false);
        CmdSelectRandomRole();
    }
    #endregion

    #region SERVER
    /// <summary>
    /// LobbyManager chooses the new seat and role from the current seat; only on success are the
    /// UI, SyncVars and owner's LobbyUI updated.
    /// </summary>
    [Command]
    void CmdSelectRandomRole()
    {
        if (LobbyManager.instance.AssignRandomRole(this.connectionToClient, this.emplacementIndex, out var role, out var index))
        {
            playerUiGo.GetComponent<PlayerLobbyUI>().SelectRole(role, index);
            emplacementIndex = index;
            playerRole = role;
            TargetSelectRole(role);
        }
    }

    /// <summary>
    /// The move is passed to LobbyManager with both the old and new seat, and nothing changes
    /// unless it approves.
    /// </summary>
    [Command]
    void CmdSelectRole(ERole role, int newEmplacement)
    {
        if (LobbyManager.instance.AssignRole(this.connectionToClient, role, emplacementIndex, newEmplacement))
        {
            playerUiGo.GetComponent<PlayerLobbyUI>().SelectRole(role, newEmplacement);
            emplacementIndex = newEmplacement;
            playerRole = role;
            TargetSelectRole(role);
        }
    }

    
    /// <summary>
    /// Copies position and rotation from a named anchor in the loaded scene; each anchor must
    /// exist, since a missing one makes .transform throw a NullReferenceException.
    /// </summary>
    private void MovePlayerToPosition(ERole role, int emplacementIndex)
    {
        switch (role)
        {
            case ERole.NONE:
                return;

            case ERole.JUDGE:
                Transform judgeTransform = GameObject.Find("Puppet_Rig_Judge").transform;
                this.transform.position = judgeTransform.position;
                this.transform.rotation = judgeTransform.rotation;
                // The judge is the only role scaled up; every other role resets to unit scale.
                this.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                break;

            case ERole.DEFENSE:
                Transform defenseTransform = GameObject.Find("Puppet_Rig_Defense").transform;
                this.transform.position = defenseTransform.position;
                this.transform.rotation = defenseTransform.rotation;
                this.transform.localScale = Vector3.one;
                break;

            case ERole.PROSECUTOR:
                Transform prosecutorTransform = GameObject.Find("Puppet_Rig_Prosecutor").transform;
                this.transform.position = prosecutorTransform.position;
                this.transform.rotation = prosecutorTransform.rotation;
                this.transform.localScale = Vector3.one;

                break;

            case ERole.JURORS:
                Transform jurorsTransform = null;

                // Jurors share one role, so the seat picks the chair: seat 7 goes to the first
                // jury anchor, seat 8 to the second, and any other seat to the third.
                if (emplacementIndex == 7)
                {
                    jurorsTransform = GameObject.Find("Puppet_Rig_Jury_1").transform;
                }
                else if (emplacementIndex == 8)
                {
                    jurorsTransform = GameObject.Find("Puppet_Rig_Jury_2").transform;
                }
                else
                {
                    jurorsTransform = GameObject.Find("Puppet_Rig_Jury_3").transform;
                }

                this.transform.position = jurorsTransform.position;
                this.transform.rotation = jurorsTransform.rotation;
                this.transform.localScale = Vector3.one;

                break;

            case ERole.BAILIFF:
                Transform BalifTransform = GameObject.Find("Puppet_Rig_Bailiff").transform;

                this.transform.position = BalifTransform.position;
                this.transform.rotation = BalifTransform.rotation;
                this.transform.localScale = Vector3.one;

                break;

            case ERole.WITNESS:
                Transform witnessTransform = GameObject.Find("Puppet_Rig_Witness_Chair").transform;

                this.transform.position = witnessTransform.position;
                this.transform.rotation = witnessTransform.rotation;
                this.transform.localScale = Vector3.one;

                break;

            case ERole.JOURNALIST:
                Transform journalistTransform = GameObject.Find("Puppet_Rig_Journalist").transform;

                this.transform.position = journalistTransform.position;
                this.transform.rotation = journalistTransform.rotation;
                this.transform.localScale = Vector3.one;

                break;
        }
    }

    [TargetRpc]
    void TargetSelectRole(ERole role)
    {
        LobbyUI.instance.RoleSelectedTarget(role);
    }

    /// <summary>
    /// Client entry point for the ready toggle; the server only echoes it if LobbyManager accepts
    /// it.
    /// </summary>
    public void Ready(bool ready)
    {
        CmdPlayerReady(ready);
    }

    /// <summary>
    /// On success the server marks the lobby UI object and tells only the owning client through a
    /// TargetRpc.
    /// </summary>
    [Command]
    void CmdPlayerReady(bool ready)
    {
        if (LobbyManager.instance.PlayerReady(this.connectionToClient, ready))
        {
            this.playerUiGo.GetComponent<PlayerLobbyUI>().isReady = ready;
            TargetPlayerReady(ready);
        }
    }

    [TargetRpc]
    void TargetPlayerReady(bool ready)
    {
        LobbyUI.instance.PlayerReadyTarget(ready);
    }

    /// <summary>
    /// Pleading, an ACTION stun, or an ACTION_SPEECH_NOT_TIMED stun block the change; SetFPSMode
    /// applies this block only when entering first-person, so moving to third-person always goes
    /// through.
    /// </summary>
    public bool IsCameraChangeBlocked()
    {
        bool isPleading = this.NetworkAnimator.animator.GetBool("Pleading_Bool");
        bool isFpsBanned = IsStunned && this.CurrentStunType == ESTUN_TYPE.ACTION;
        bool isFpsAndTpsBanned = IsStunned && this.CurrentStunType == ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED;

        return isPleading || isFpsBanned || isFpsAndTpsBanned;
    }

    /// <summary>
    /// Returns early when blocked or when already in the requested mode, otherwise restarts the
    /// switch coroutine so only one camera transition runs at a time.
    /// </summary>
    public void SetFPSMode(bool fps, bool shouldHeadMove = true)
    {
        if (IsCameraChangeBlocked() && fps) return;
        if (fps == FPSMode) return;
            FPSMode = fps;

        playerLookIk.ShouldHeadMove = shouldHeadMove;

        // Stopping the previous coroutine keeps a late step of an earlier switch from showing or
        // hiding head objects after a newer switch.
        if (switchCamCO != null)
            StopCoroutine(switchCamCO);
        switchCamCO = StartCoroutine(SwitchToCam(fps));
    }

    public void SetHeadObjectsActive(bool active)
    {
        headObjects.ForEach(x => x.SetActive(active));
    }

    Coroutine switchCamCO;
    /// <summary>
    /// First-person switches the camera first and waits 0.35 s before changing the culling mask and
    /// hiding the head; third-person hides the juror chair and releases the head IK at once, then
    /// waits 0.1 s before restoring the mask and head.
    /// </summary>
    IEnumerator SwitchToCam(bool fps)
    {
        if (fps)
        {
            CameraManager.instance.SwitchCamera(customPlayerCameraFPS.Vcam);

            // The delay lets the camera move toward the first-person view before the head
            // disappears.
            yield return new WaitForSeconds(0.35f);

            CameraManager.instance.SetFPSCullingMask(true);

            headObjects.ForEach(x => x.SetActive(false));
            this.JurorChair?.SetActive(true);

            this.PlayerLookIk.ResetSpineTargetWeight();
            this.PlayerLookIk.SetHeadTargetWeight(1);
        }
        else
        {
            this.JurorChair?.SetActive(false);
            CameraManager.instance.SwitchCamera(customPlayerCameraTPS.Vcam);
            this.PlayerLookIk.ResetHeadTargetWeight();

            // A shorter delay suffices here because the head is shown again rather than hidden.
            yield return new WaitForSeconds(0.1f);

            CameraManager.instance.SetFPSCullingMask(false);

            headObjects.ForEach(x => x.SetActive(true));
        }

    }


    /// <summary>
    /// The command needs authority, so it is only accepted from the owning client on its own
    /// player.
    /// </summary>
    public void StartGame(GameParams gameParams)
    {
        CmdStartGame(gameParams);
    }

    /// <summary>
    /// Marks the Steam lobby's game status and access through SteamLobby, then lets LobbyManager
    /// start the game with the chosen parameters.
    /// </summary>
    [Command]
    void CmdStartGame(GameParams gameParams)
    {
        SteamLobby.instance.SetGameStatus("1");
        SteamLobby.instance.SetLobbyAccess("0");
        LobbyManager.instance.StartGame(gameParams);
    }

    /// <summary>
    /// Runs for every player instance: the interactable, stun, lipsync, canvas, IK and collision
    /// setup is shared, while input, emotes, cameras and UI are set only for the local player; role
    /// components are fetched and enabled only for the role this player holds.
    /// </summary>
    public void InitializePlayer() // THIS METHOD REPRESENTS WHEN PLAYER SPAWNS IN GAMESCENE
    {
        _playerStunInteractable = GetComponent<PlayerStunInteractable>();
        _playerStunInteractable.InitPlayerInteractable(this.playerRole, this.emplacementIndex);

        // Game UI and cameras belong to the local client only; remote players need only their
        // shared setup.
        if (isLocalPlayer)
        {
            LobbyUI.instance.ResetUi();
            _playerInteraction = GetComponent<PlayerInteraction>();
            _controls = GetComponent<PlayerControls>();
            _playerEmote = GetComponent<PlayerEmote>();

            customPlayerCameraTPS.Init();

            headObjects.ForEach(x => x.SetActive(false));

            CameraManager.instance.InitCameras(customPlayerCameraFPS.Vcam);

            GameUI.instance.GameInitialized(this.playerRole);
            LobbyUI.instance.GameStarted();

            // Restores the captured offset before the role switch, so the judge's 0.3 raise does
            // not pile up over several games; for example a baseline y of 1.5 becomes 1.8, and the
            // next game starts again from 1.5.
            this.customPlayerCameraTPS.GetComponent<CinemachineOrbitalFollow>().TargetOffset = this.cameraTpsInitialTargetOffet;

            OnInitPlayer?.Invoke();
        }
        
        switch (playerRole)
        {
            case ERole.PROSECUTOR:
            case ERole.DEFENSE:
                _playerAttorney = GetComponent<PlayerAttorney>();
                _playerAttorney.enabled = true;
                
                _playerAttorney.InitPlayerAttorney(this.playerRole);
                _playerAttorney.SelectProofs();
                break;

            case ERole.JUDGE:
                // Raises the third-person orbit target for the judge, matching the judge's 1.5
                // scale applied in MovePlayerToPosition.
                this.customPlayerCameraTPS.GetComponent<CinemachineOrbitalFollow>().TargetOffset.y += .3f;
                
                _playerJudge = GetComponent<PlayerJudge>();
                _playerJudge.enabled = true;

                _playerJudge.InitPlayerJudge();

                // The judge's Stunner is both cached and enabled.
                _stunner = GetComponent<Stunner>();
                _stunner.enabled = true;

                break;

            case ERole.JURORS:
                _playerJuror = GetComponent<PlayerJuror>();
                _playerJuror.enabled = true;

                _playerJuror.InitPlayerJuror(this.emplacementIndex);

                break;

            case ERole.JOURNALIST:
                _playerJournalist = GetComponent<PlayerJournalist>();
                _playerJournalist.enabled = true;

                _playerJournalist.InitPlayerJournalist();

                break;

            case ERole.WITNESS:
                _playerWitness = GetComponent<PlayerWitness>();
                _playerWitness.enabled = true;

                _playerWitness.InitPlayerWitness();

                break;

            case ERole.BAILIFF:
                _playerBailiff = GetComponent<PlayerBailiff>();
                _playerBailiff.enabled = true;

                // The bailiff caches the Stunner without enabling it.
                _stunner = GetComponent<Stunner>();


                _playerBailiff.InitPlayerBailiff();

                break;
        }


        // The stun handler gets the voice id, so this relies on dissonancePlayerId having already
        // arrived through its SyncVar.
        _stunHandler = GetComponent<StunHandler>();
        _stunHandler.InitPlayerStun(this.dissonancePlayerId);

        _playerCollision = GetComponent<PlayerCollision>();

        _playerLipsync = GetComponent<PlayerLipsync>();
        _playerLipsync.InitLipSync();
        
        _playerCanvas = GetComponentInChildren<PlayerCanvas>();
        _playerCanvas.InitPlayerCanvas(playerRole);

        playerLookIk = GetComponent<PlayerLookIk>();

        _playerArmIk = GetComponent<PlayerArmIK>();
        _playerArmIk.Init();

        _playerCollision.InitPlayerCollision(playerRole);

        _playerCustomisation.JudgeClothingSetUp(playerRole);

        // Places the player at the role's seat before the look IK is initialised.
        MovePlayerToPosition(playerRole, emplacementIndex);

        playerLookIk.Init();

        pencil.SetActive(false);

        isPlayerInit = true;

    }

    /// <summary>
    /// Written by the three stun methods below and read by IsCameraChangeBlocked.
    /// </summary>
    public bool IsStunned
    {
        get; set;
    }

    public ESTUN_TYPE CurrentStunType {
        get {
            return currentStunType;
        }
    }

    private ESTUN_TYPE currentStunType;

    /// <summary>
    /// A full stun: on start it shakes the FPS camera, cancels emotes and interaction, plays the
    /// stun animation and disables all controls; on end it re-enables controls; in both cases it
    /// sets the stun bool and locks or unlocks FPS camera movement.
    /// </summary>
    public void Stunned_Action_Speech_Timed(bool started, bool loaded)
    {
        this.IsStunned = started;

        this.currentStunType = started ? ESTUN_TYPE.ACTION_SPEECH_TIMED : ESTUN_TYPE.NONE;

        if (started)
        {
            this.currentStunType = ESTUN_TYPE.ACTION_SPEECH_TIMED;
            // The loaded flag is passed straight to the camera shake.
            this.customPlayerCameraFPS.StartShakeCamera(7, 7, 0.3f, true, loaded, false);

            if (PlayerEmote.InEmote)
                PlayerEmote.CancelEmote();

            this.PlayerInteraction.HasInteracted = false;
            this.PlayerInteraction.CancelInteraction();
            _networkAnimator.SetTrigger("Stun_Trigger");

            this._controls.DisableControls();
        }
        else
        {
            this._controls.EnablePlayerControls();
        }

        // Runs on start and end so the animator bool always follows the stun state.
        _networkAnimator.animator.SetBool("Stun_Bool", started);

        this.customPlayerCameraFPS.IsMouvementEnabled = !started;
        this.customPlayerCameraFPS.SetCameraMouvementStatus(!started);
    }

    /// <summary>
    /// Handcuff stun: keeps camera input but blocks other controls, and forces third-person while
    /// it lasts.
    /// </summary>
    public void Stunned_Action(bool started)
    {
        this.IsStunned = started;

        this.currentStunType = started ? ESTUN_TYPE.ACTION : ESTUN_TYPE.NONE;

        if (started)
        {
            this.currentStunType = ESTUN_TYPE.ACTION;

            if (PlayerEmote.InEmote) 
                PlayerEmote.CancelEmote();

            this.PlayerInteraction.HasInteracted = false;
            this.PlayerInteraction.CancelInteraction();
            _networkAnimator.SetTrigger("Handcuffed_Trigger");

            this._controls.DisableControlsExceptCamera();
        }
        else
        {
            this.customPlayerCameraFPS.IsMouvementEnabled = true;
            this.customPlayerCameraFPS.SetCameraMouvementStatus(true);

            this._controls.EnablePlayerControls();
        }

        // IsStunned is already false when the stun ends, so IsCameraChangeBlocked no longer blocks
        // the return to first-person.
        SetFPSMode(!started, true);
        _networkAnimator.animator.SetBool("Handcuffed_Bool", started);
    }

    /// <summary>
    /// Blocks everything but the camera and forces third-person, without playing a stun animation
    /// of its own.
    /// </summary>
    public void Stunned_ActionSpeech_NotTimed(bool started)
    {
        this.IsStunned = started;
        this.currentStunType = started ? ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED : ESTUN_TYPE.NONE;

        if (started)
        {
            this.currentStunType = ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED;

            if (PlayerEmote.InEmote) 
                PlayerEmote.CancelEmote();

            this.PlayerInteraction.HasInteracted = false;
            this.PlayerInteraction.CancelInteraction();

            this._controls.DisableControlsExceptCamera();

            // Clears the stun and handcuff poses left by an earlier stun, since this stun has no
            // pose of its own.
            _networkAnimator.animator.SetBool("Handcuffed_Bool", false);
            _networkAnimator.animator.SetBool("Stun_Bool", false);
        }
        else
        {
            this.customPlayerCameraFPS.IsMouvementEnabled = true;
            this.customPlayerCameraFPS.SetCameraMouvementStatus(true);

            this._controls.EnablePlayerControls();
        }

        // While this stun type is active IsCameraChangeBlocked refuses first-person, so the player
        // stays in third-person until it ends.
        SetFPSMode(!started, true);
    }

    public void SetStunnable(bool v)
    {
        this.PlayerStunInteractable.SetStunnable(v);
    }

    /// <summary>
    /// Routed through the server so every client plays the object's sound through its
    /// IPlayableObject component.
    /// </summary>
    public void PlayInteractable(GameObject playable)
    {
        CmdPlayInteractable(playable);
    }

    [Command]
    void CmdPlayInteractable(GameObject playable)
    {
        RpcInteractablePlayed(playable);
    }

    [ClientRpc]
    void RpcInteractablePlayed(GameObject playable)
    {
        playable.GetComponent<IPlayableObject>().PlaySound();
    }

    /// <summary>
    /// The trigger fires only on start, and the pen is shown or hidden on all clients through the
    /// server; writing moves the camera to third-person with head movement off, and stopping
    /// returns to first-person with head movement on.
    /// </summary>
    public void StartWritting(bool start)
    {
        if (start) _networkAnimator.SetTrigger("Writting_Trigger");
        CmdActivatePen(start);

        _networkAnimator.animator.SetBool("Writting_Bool", start);
        SetFPSMode(!start, !start);
    }

    /// <summary>
    /// Reports the note length to the server's stats, tagged with this player's role.
    /// </summary>
    public void UpdatedNoteCharacterCount(int length)
    {
        CmdUpdatedText(playerRole, length);
    }

    [Command]
    public void CmdUpdatedText(ERole localPlayer, int count)
    {
        GameManager.instance.Stat_NoteLenght(localPlayer, count);
    }

    public void StartDrawing(bool start)
    {
        if (start) _networkAnimator.SetTrigger("Drawing_Trigger");
        CmdActivatePen(start);
        _networkAnimator.animator.SetBool("Drawing_Bool", start);
        SetFPSMode(!start, !start);
    }
    /// <summary>
    /// Same camera and animator pattern as writing, without showing the pen.
    /// </summary>
    internal void StartTyping(bool start)
    {
        if (start) _networkAnimator.SetTrigger("Typing_Trigger");
        _networkAnimator.animator.SetBool("Typing_Bool", start);
        SetFPSMode(!start, !start);
    }

    public void ManagePenActivation(bool activate)
    {
        CmdActivatePen(activate);
    }

    /// <summary>
    /// Server relay so the pencil's visibility changes on every client.
    /// </summary>
    [Command]
    void CmdActivatePen(bool activate)
    {
        RpcStartWriting(activate);
    }

    [ClientRpc]
    void RpcStartWriting(bool start)
    {
        pencil.SetActive(start);
    }

    /// <summary>
    /// Only proceeds where a server is running on this machine, so remote clients cannot trigger a
    /// reload.
    /// </summary>
    public void PlayAgain()
    {
        if (!NetworkServer.active)
            return;

        CmdReloadGame();
    }

    /// <summary>
    /// Sets the Steam game status back and resets lobby access, queues the reload RPC to all
    /// clients, then lets LobbyManager restart.
    /// </summary>
    [Command]
    void CmdReloadGame()
    {
        SteamLobby.instance.SetGameStatus("0");
        LobbyUI.instance.ResetLobbyAccess();
        RpcReloadGame();
        LobbyManager.instance.RestartGame();
    }

    /// <summary>
    /// Each client clears this player's stun and returns its LobbyUI to the lobby state.
    /// </summary>
    [ClientRpc]
    public void RpcReloadGame()
    {
        PlayerStun.ResetPlayerStun();
        LobbyUI.instance.ReloadGame();
    }

    /// <summary>
    /// Transform, role components and animation events are reset on every instance; interaction,
    /// animator, lipsync and camera mode only on the local one.
    /// </summary>
    public void ResetAll()
    {
        ResetTransform();
        ResetPlayer();
        ResetPlayerAnimationEvent();

         if (!isLocalPlayer)
            return;

        _playerInteraction.CancelInteraction();

        // Runs before SetFPSMode, so a leftover Pleading_Bool is cleared and no longer blocks the
        // switch back to first-person.
        ResetAnimator();

        _playerLipsync?.ResetLipSync();

        SetFPSMode(true);
    }

    void ResetPlayerAnimationEvent()
    {
        playerAnimationEvent.ResetPlayerAnimationEvent();
        if (isLocalPlayer)
            playerAnimationEvent.ResetLocalPlayerAnimationEvent();
    }

    /// <summary>
    /// Sets every bool parameter to false and resets every trigger through the NetworkAnimator;
    /// other parameter types keep their values.
    /// </summary>
    void ResetAnimator()
    {
        foreach (AnimatorControllerParameter param in NetworkAnimator.animator.parameters)
        {
            switch (param.type)
            {
                case AnimatorControllerParameterType.Bool:
                    NetworkAnimator.animator.SetBool(param.name, false);
                    break;
                case AnimatorControllerParameterType.Trigger:
                    NetworkAnimator.ResetTrigger(param.name);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the player to the origin at unit scale, undoing the seat placement and the judge's
    /// scale.
    /// </summary>
    void ResetTransform()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Calls each role component's reset where it has one, disables it and drops the reference, so
    /// the next InitializePlayer fetches and enables only the new role's component.
    /// </summary>
    void ResetPlayer()
    {
        if (JurorChair != null)
            JurorChair = null;

        if (_stunHandler != null)
            _stunHandler.ResetPlayerStun();

        // The stunner is disabled and dropped whether or not it was enabled, covering both the
        // judge and the bailiff.
        if(_stunner != null)
        {
            this._stunner.enabled = false;
            this._stunner = null;
        }

        if (_playerAttorney != null)
        {
            _playerAttorney.ResetPlayerAttorney();
            _playerAttorney.enabled = false;
            _playerAttorney = null;
        }

        if (_playerJudge != null)
        {
            _playerJudge.ResetPlayerJudge();
            _playerJudge.enabled = false;
            _playerJudge = null;
        }

        if (_playerJuror != null)
        {
            _playerJuror.enabled = false;
            _playerJuror = null;
        }

        if(_playerBailiff != null)
        {
            _playerBailiff.enabled = false;
            _playerBailiff = null;
        }

        if (_playerWitness != null)
        {
            _playerWitness.enabled = false;
            _playerWitness = null;
        }

        if (_playerJournalist != null)
        {
            _playerJournalist.ResetPlayerJournalist();
            _playerJournalist.enabled = false;
            _playerJournalist = null;
        }
    }

    #endregion

    #region SERVER
    /// <summary>
    /// A host stops both its server and client; a remote client asks the server, which answers with
    /// a TargetRpc telling that client to stop.
    /// </summary>
    public void LeaveLobby()
    {
        if (NetworkServer.active)
        {
            NetworkManager.singleton.StopHost();
        }
        else
        {
            CmdLeaveLobby();
        }
    }

    [Command]
    void CmdLeaveLobby()
    {
        TargetLeaveLobby();
    }

    /// <summary>
    /// Runs on each client as any player object goes away, so the lobby UI can free that player's
    /// seat.
    /// </summary>
    public override void OnStopClient()
    {
        base.OnStopClient();

        LobbyUI.instance.PlayerLeaveLobby(emplacementIndex);
    }

    [TargetRpc]
    void TargetLeaveLobby()
    {
        NetworkManager.singleton.StopClient();
    }
    /// <summary>
    /// Only the client that owns this player leaves, and only when the flag becomes true.
    /// </summary>
    void UpdatedKickedStatus(bool oldKickStatus,  bool newKickStatus)
    {
        if (newKickStatus && isOwned) LeaveLobby();
        
    }
    #endregion

    #region CLIENT

    public void AssignAuthority(NetworkIdentity identity)
    {
        CmdSetOwnerShip(identity);
    }

    /// <summary>
    /// Authority is not required, so any client may call this on any player; Mirror fills in
    /// sender, and authority is granted only when the target holds an IOwnable (searched among
    /// inactive children too) that accepts the sender's own Player.
    /// </summary>
    [Command(requiresAuthority = false)]
    void CmdSetOwnerShip(NetworkIdentity identity, NetworkConnectionToClient sender = null)
    {
        IOwnable ownable = identity.GetComponentInChildren<IOwnable>(true);
        if (ownable == null || !ownable.CanBeOwnedBy(sender.identity.GetComponent<Player>()))
            return;

        identity.AssignClientAuthority(sender);
    }

    /// <summary>
    /// Goes through the server so every client reparents the object the same way.
    /// </summary>
    public void SetParent(GameObject toBeParented, EPARENT_TYPE parentingType)
    {
        CmdSetNewParent(toBeParented, parentingType);
    }

    [Command]
    void CmdSetNewParent(GameObject toBeParented, EPARENT_TYPE parentingType)
    {
        RpcSetNewParent(toBeParented, parentingType);
    }

    /// <summary>
    /// HAND turns animator layer 1 fully on and REST and NONE turn it off; HAND and REST snap the
    /// object to the tool's anchor and disable its NetworkTransformReliable so its synced pose does
    /// not pull it away, while NONE unparents it and re-enables syncing.
    /// </summary>
    [ClientRpc]
    void RpcSetNewParent(GameObject toBeParented, EPARENT_TYPE parentType)
    {
        Transform toBeParentedTr = toBeParented.transform;
        NetworkTransformReliable toBeParentedNT = toBeParented.GetComponent<NetworkTransformReliable>();
        ITool tool = toBeParented.GetComponent<ITool>();

        switch (parentType)
        {
            case EPARENT_TYPE.NONE:
                this._networkAnimator.animator.SetLayerWeight(1, 0);
                toBeParentedTr.SetParent(null);
                toBeParentedNT.enabled = true;
                break;

            case EPARENT_TYPE.HAND:
                this._networkAnimator.animator.SetLayerWeight(1, 1);

                toBeParentedTr.SetParent(tool.HandTr);
                toBeParentedTr.localPosition = Vector3.zero;
                toBeParentedTr.localRotation = Quaternion.identity;
                toBeParentedNT.enabled = false;
                break;

            case EPARENT_TYPE.REST:
                this._networkAnimator.animator.SetLayerWeight(1, 0);

                toBeParentedTr.SetParent(tool.RestTr);
                toBeParentedTr.localPosition = Vector3.zero;
                toBeParentedTr.localRotation = Quaternion.identity;
                toBeParentedNT.enabled = false;
                break;

            // Only reparents to the spine, leaving the layer weight, local pose and network
            // transform as they were.
            case EPARENT_TYPE.BODY:
                toBeParentedTr.SetParent(spineTr);
                break;

            default: break;
        }
    }

    #endregion

    /// <summary>
    /// Enables the judge component without calling InitPlayerJudge.
    /// </summary>
    public void EnablePlayerJudge()
    {
        this._playerJudge = GetComponent<PlayerJudge>();
        this._playerJudge.enabled = true;
    }

    /// <summary>
    /// Reports a board opening to the server's stats for this player's role.
    /// </summary>
    public void OpenBoard()
    {
        CmdBoardOpenned(playerRole);
    }

    [Command]
    void CmdBoardOpenned(ERole localPlayerRole)
    {
        GameManager.instance.Stat_BoardOpenCount(localPlayerRole);
    }

    /// <summary>
    /// Forwards the map choice to LobbyManager on the server.
    /// </summary>
    public void SelectMap(EMAP_TYPE mapType)
    {
        CmdSelectMap(mapType);
    }

    [Command]
    void CmdSelectMap(EMAP_TYPE mapType)
    {
        LobbyManager.instance.SelectMap(mapType);
    }

    /// <summary>
    /// Forwards a Twitch poll vote to the server's GameManager with the voter id and choice.
    /// </summary>
    public void TwitchPollVote(string userid, bool v)
    {
        CmdTwitchPollVote(userid, v);
    }

    [Command]
    void CmdTwitchPollVote(string userid, bool v)
    {
        GameManager.instance.TwitchPollVote(userid,v);
    }

    /// <summary>
    /// Same relay as the poll vote, for the verdict vote.
    /// </summary>
    public void TwitchVerdictVote(string userid, bool v)
    {
        CmdTwitchVerdictVote(userid, v);
    }

    [Command]
    void CmdTwitchVerdictVote(string userid, bool v)
    {
        GameManager.instance.TwitchVerdictVote(userid, v);
    }

    /// <summary>
    /// Separate from Ready: this only asks LobbyManager to update its ready client count.
    /// </summary>
    internal void SetPlayerReady()
    {
        CmdSetPlayerReady();
    }

    [Command]
    void CmdSetPlayerReady()
    {
        LobbyManager.instance.SetReadyClientCount();
    }
}
