/*
 * Applies, times and clears three kinds of stun on a networked player, and plays their effects on
 * every client. Server-only methods write the synced stunData. Its hook, UpdatedStunStatus, runs
 * on clients: it stops the effects of the old stun type, then starts the new one's effects when
 * stunCounter is above zero. Timed stuns use a server coroutine that writes an empty StunData once
 * stunTime or maxStunTime has passed. InitPlayerStun must run before the hook will act, because it
 * caches the bird and sock colliders and the animator that the effect methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using FMODUnity;

public class StunHandler : NetworkBehaviour
{
    /// <summary>
    /// Gates the stunData hook. Changes that arrive before InitPlayerStun are ignored instead of
    /// reaching the uncached birdCollider, sockCollider and birdAnimator.
    /// </summary>
    private bool isInit;

    [SerializeField] [ReadOnly] private string dissonancePlayerId;
    /// <summary>
    /// The unloaded timed stun lasts stunTime. Both the server reset coroutine and the local
    /// stun-delay UI read it, so the stun ends when the UI says it does.
    /// </summary>
    [SerializeField] private float stunTime = 3f;
    /// <summary>
    /// The loaded timed stun lasts maxStunTime, with the same server and UI pairing as stunTime.
    /// </summary>
    [SerializeField] private float maxStunTime = 5f;
    /// <summary>
    /// Server-side handle to the pending timed-stun reset. It is kept so that a new stun or
    /// StopStun can cancel the reset before it clears a newer stun.
    /// </summary>
    Coroutine stun_ActionSpeech_Timed_Co;

    [Header("Stun Action & Speech Timed")]
    [SerializeField] private ParticleSystem hitFx;
    [SerializeField] private ParticleSystem loadHitFx;
    
    [Header("UI")]
    [SerializeField] private PlayerCanvas _playerCanvas;

    [Header("Data")]
    [SyncVar(hook = nameof(UpdatedStunStatus))] [ReadOnly] public StunData stunData;
    /// <summary>
    /// Stun_Action and Stun_ActionSpeech_NotTimed compare the incoming type against this. A
    /// matching type clears the stun instead of applying it.
    /// </summary>
    [SyncVar] [ReadOnly] public ESTUN_TYPE prevStunType = ESTUN_TYPE.NONE;

    [Header("Stun_Action")]
    [SerializeField] private GameObject handcuff;

    [SerializeField] private GameObject bird;
    [SerializeField] private Canvas birdCanvas;
    [SerializeField] private Transform birdHolder;
    [SerializeField] private ParticleSystem birdSmoke;

    [SerializeField] private GameObject sock;

    private Collider birdCollider;
    private Collider sockCollider;
    private Animator birdAnimator;

    /// <summary>
    /// Every instance caches its components, hides the bird's collider and canvas, and becomes
    /// ready for the hook. Only the local player's instance schedules InitBird, which runs once two
    /// seconds later.
    /// </summary>
    public void InitPlayerStun(string dissonanceID)
    {
        birdCollider = bird.GetComponent<Collider>();
        birdCollider.enabled = false;

        sockCollider = sock.GetComponent<Collider>();

        birdAnimator = bird.GetComponent<Animator>();
        birdCanvas.enabled = false;

        isInit = true;

        dissonancePlayerId = dissonanceID;

        if (!isLocalPlayer)
        {
            return;
        }

        Invoke(nameof(InitBird), 2f);
    }

    /// <summary>
    /// Moves birdHolder onto a scene marker found by name for the local player's role. Each marker
    /// must exist in the scene, or reading .transform from the null Find result throws.
    /// </summary>
    void InitBird()
    {
        ERole role = Player.LocalPlayer.playerRole;
        switch (role)
        {
            case ERole.PROSECUTOR:
                {
                    birdHolder.transform.position = GameObject.Find("Bird_Prosecutor").transform.position;
                    break;
                }
            case ERole.DEFENSE:
                {
                    // Defense is the only role that also copies the marker's rotation. The other
                    // roles copy position only.
                    Transform birdTransformDefense = GameObject.Find("Bird_Defense").transform;

                    birdHolder.position = birdTransformDefense.position;
                    birdHolder.rotation = birdTransformDefense.rotation;
                    break;
                }
            case ERole.WITNESS:
                {
                    birdHolder.transform.position = GameObject.Find("Bird_Witness_Chair").transform.position;
                    break;
                }
            case ERole.JOURNALIST:
                {
                    birdHolder.transform.position = GameObject.Find("Bird_Journalist").transform.position;
                    break;
                }
            case ERole.JURORS:
            case ERole.JUDGE:
            case ERole.BAILIFF:
                {
                    // Jurors, judge and bailiff share a case and pick a marker from
                    // emplacementIndex 7, 8 or 9. Any other index leaves birdHolder where it is.
                    if (Player.LocalPlayer.emplacementIndex == 7)
                    {
                        birdHolder.transform.position = GameObject.Find("Bird_Juror_Left").transform.position;
                    }
                    else if (Player.LocalPlayer.emplacementIndex == 8)
                    {
                        birdHolder.transform.position = GameObject.Find("Bird_Juror_Middle").transform.position;
                    }
                    else if (Player.LocalPlayer.emplacementIndex == 9)
                    {
                        birdHolder.transform.position = GameObject.Find("Bird_Juror_Right").transform.position;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Static, so the count is shared by every StunHandler in the process, not kept per handler.
    /// </summary>
    static int judgeStunCount = 0;
    int bailiffStunCount = 0;
    /// <summary>
    /// Runs from the timed-stun start on each client. It counts only when the judge is the stunner
    /// and the local player is also the judge. Because the test is &gt;=, the 20th such stun and
    /// every one after it call the unlock again.
    /// </summary>
    void UpdateStunCount(ERole stunner)
    {
        if(stunner == ERole.JUDGE && Player.LocalPlayer.playerRole == ERole.JUDGE)
        {
            judgeStunCount++;
            if(judgeStunCount >= 20)
            {
                SteamAchievement.instance.FindAndUnlockAchievement("achievement_21");
            }
        }
    }

    public void ResetPlayerStun()
    {
    }

  

    #region CANCEL STUN

    [Server]
    public void CancelActiveStuns()
    {
        // Clears the synced data but leaves any reset coroutine running. That coroutine later
        // writes the same empty data and unmutes its player.
        stunData = new StunData(0, false, ESTUN_TYPE.NONE, ERole.UNDEFINED);
    }
    #endregion

    #region Stun_ActionSpeech_Timed    
    [Server]
    public void Stun_ActionSpeech_Timed(Player p, bool loaded, ESTUN_TYPE stunType, ERole stunner)
    {
        // A counter of 1 marks the stun as active. loaded later chooses the longer duration.
        stunData = new StunData(1, loaded, stunType, stunner);

        p.isMuted = true;

        // Restarts the timer instead of stacking timers. For example, a second hit at 2 s of a 3 s
        // stun lasts a full 3 s from that hit, and the first coroutine can no longer clear it
        // early.
        if (stun_ActionSpeech_Timed_Co != null) StopCoroutine(stun_ActionSpeech_Timed_Co);
        stun_ActionSpeech_Timed_Co = StartCoroutine(Stun_ActionSpeech_Timed_Coroutine(p, loaded));
    }

    IEnumerator Stun_ActionSpeech_Timed_Coroutine(Player p, bool loaded)
    {
        // With the defaults, a loaded stun lasts 5 s and an unloaded one 3 s.
        yield return new WaitForSeconds(loaded ? maxStunTime : stunTime);

        // Writing the empty data makes every client's hook stop the timed-stun effects.
        stunData = new StunData(0, false, ESTUN_TYPE.NONE, ERole.UNDEFINED);
        stun_ActionSpeech_Timed_Co = null;

        p.isMuted = false;
    }

    /// <summary>
    /// Runs on every client for this player. Muting, mute icon, particles and sound apply for
    /// everyone. The tooltip, the delay UI and the stunned state apply only on the stunned player's
    /// own machine.
    /// </summary>
    void Stun_Start_ActionSpeech_Client(bool loaded, ERole stunner)
    {
        VoiceManager.instance.MutePlayer(dissonancePlayerId, true);

        _playerCanvas.UpdatedMuteStatus(true);
        // Exactly one of the two hit particle systems plays, chosen by loaded.
        if (!loaded)
        {
            hitFx.Play();
            loadHitFx.Stop(true);
        }
        else
        {
            loadHitFx.Play();
            hitFx.Stop(true);
        }

        // The HammerLoading parameter is 1 for a loaded hit and 0 otherwise.
        AudioManager.instance.PlayeOneShotWithParam(FMODEvent.instance.stun, "HammerLoading", loaded ? 1 : 0, gameObject.transform.position);

        if (isLocalPlayer)
        {
            ContextTutorial.Instance.ShowToolTip("SILENCE");

            float timeStunned = loaded ? maxStunTime : stunTime;
            GameUI.instance.ShowStunDelay(timeStunned);

            Player.LocalPlayer.Stunned_Action_Speech_Timed(true, loaded);
        }

        UpdateStunCount(stunner);
    }

    /// <summary>
    /// When hasNewStun is true, another stun type follows at once. Skipping the local reset leaves
    /// the player's stunned state for that stun's start handler, so it does not briefly clear
    /// between the two.
    /// </summary>
    void Stun_Stop_ActionSpeech_Client(bool hasNewStun)
    {
        hitFx.Stop(false);
        loadHitFx.Stop();

        VoiceManager.instance.MutePlayer(dissonancePlayerId, false);

        _playerCanvas.UpdatedMuteStatus(false);

        if (isLocalPlayer && !hasNewStun)
        {
            Player.LocalPlayer.Stunned_Action_Speech_Timed(false, false);
        }
    }
    #endregion

    #region STOP STUN

    [Server]
    public void StopStun()
    {
        stunData = new StunData(0, false, ESTUN_TYPE.NONE, ERole.UNDEFINED);

        if (stun_ActionSpeech_Timed_Co != null)
        {
            StopCoroutine(stun_ActionSpeech_Timed_Co);
            stun_ActionSpeech_Timed_Co = null;
        }
    }
    #endregion

    #region Stun_Action
    [Server]
    public void Stun_Action(Player p, ESTUN_TYPE stunType, ERole stunner)
    {
        if (stun_ActionSpeech_Timed_Co != null) StopCoroutine(stun_ActionSpeech_Timed_Co);

        p.isMuted = false;

        if (prevStunType != stunType)
        {
            stunData = new StunData(1, false, stunType, stunner);
        }
        else
        {
            stunData = new StunData(0, false, ESTUN_TYPE.NONE, ERole.UNDEFINED);
        }
    }

    void Stun_Start_Action_Client()
    {
        // The handcuff is shown by scaling it to one and hidden by scaling it to zero, not by
        // toggling it active.
        handcuff.transform.localScale = Vector3.one;

        _playerCanvas.UpdatedActionStunned(true);

        AudioManager.instance.PlayOneShot(FMODEvent.instance.menotteStun, gameObject.transform.position);

        if (isLocalPlayer)
        {
            ContextTutorial.Instance.ShowToolTip("SILENCE");
            Player.LocalPlayer.Stunned_Action(true);
        }
    }

    void Stun_Stop_Action_Client(bool hasNewStun)
    {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.menotteStunCanceled, gameObject.transform.position);

        _playerCanvas.UpdatedActionStunned(false);

        handcuff.transform.localScale = Vector3.zero;

        if (isLocalPlayer && !hasNewStun)
        {
            Player.LocalPlayer.Stunned_Action(false);
        }
    }



    #endregion

    #region Action_SpeechNotTimed
    [Server]
    public void Stun_ActionSpeech_NotTimed(Player p, ESTUN_TYPE stunType, ERole stunner)
    {
        if (stun_ActionSpeech_Timed_Co != null) StopCoroutine(stun_ActionSpeech_Timed_Co);

        if (prevStunType != stunType)
        {
            p.isMuted = true;
            stunData = new StunData(1, false, stunType, stunner);
        }
        else
        {
            p.isMuted = false;
            stunData = new StunData(0, false, ESTUN_TYPE.NONE, ERole.UNDEFINED);
        }
    }

    /// <summary>
    /// Swaps the sock for the bird: the bird becomes visible and clickable, and the sock's collider
    /// is turned off. The bird canvas is shown only to other players, never to the stunned player.
    /// </summary>
    void Stun_Start_ActionSpeech_NotTimed_Client()
    {
        VoiceManager.instance.MutePlayer(dissonancePlayerId, true);
        AudioManager.instance.PlayOneShot(FMODEvent.instance.wandStun, gameObject.transform.position);


        birdAnimator.SetTrigger("Bird_Start_Trigger");

        if (!isLocalPlayer) birdCanvas.enabled = true;

        birdCollider.enabled = true;
        sockCollider.enabled = false;

        sock.transform.localScale = Vector3.zero;
        bird.transform.localScale = Vector3.one;

        birdAnimator.SetTrigger("Bird_Start_Trigger");

        birdSmoke.Play();

        if (isLocalPlayer)
        {
            ContextTutorial.Instance.ShowToolTip("SILENCE");
            Player.LocalPlayer.Stunned_ActionSpeech_NotTimed(true);
        }
    }

    /// <summary>
    /// Reverses the bird swap so the sock is back with its collider enabled. Smoke plays on both
    /// the swap in and the swap out.
    /// </summary>
    void Stun_Stop_ActionSpeech_NotTimed_Client(bool hasNewStun)
    {
        VoiceManager.instance.MutePlayer(dissonancePlayerId, false);

        AudioManager.instance.PlayOneShot(FMODEvent.instance.wandStunCanceled, gameObject.transform.position);

        if (!isLocalPlayer) birdCanvas.enabled = false;

        birdCollider.enabled = false;
        sockCollider.enabled = true;

        sock.transform.localScale = Vector3.one;
        bird.transform.localScale = Vector3.zero;

        birdAnimator.SetTrigger("Bird_Stop_Trigger");

        birdSmoke.Play();

        if (isLocalPlayer && !hasNewStun)
        {
            Player.LocalPlayer.Stunned_ActionSpeech_NotTimed(false);
        }
    }
    #endregion

    /// <summary>
    /// Stops before it starts, so old effects are removed first. Example: a change from ACTION to
    /// ACTION_SPEECH_TIMED stops the handcuff with hasNewStun true, then starts the timed effects.
    /// </summary>
    void UpdatedStunStatus(StunData oldValue, StunData newValue)
    {
        if (!isInit) return;

        StopStunClient(oldValue.stunType, newValue.stunType);

        if (newValue.stunCounter > 0)
        {
            StartStunClient(newValue.loaded, newValue.stunType, newValue.stunner);
        }
    }

    /// <summary>
    /// First cancels any role interaction the local player has open, then starts the effects for
    /// the given type. NONE matches no case.
    /// </summary>
    public void StartStunClient(bool loaded, ESTUN_TYPE stunType, ERole stunner)
    {
        ManageStunOnClient();

        switch (stunType)
        {
            case ESTUN_TYPE.ACTION:
                Stun_Start_Action_Client();
                break;
            case ESTUN_TYPE.ACTION_SPEECH_TIMED:
                Stun_Start_ActionSpeech_Client(loaded, stunner);
                break;
            case ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED:
                Stun_Start_ActionSpeech_NotTimed_Client();
                break;
        }
    }

    /// <summary>
    /// Returns early when the type is unchanged. A repeated timed hit therefore replays the start
    /// effects without running a stop first.
    /// </summary>
    public void StopStunClient(ESTUN_TYPE oldStunType, ESTUN_TYPE newStunType)
    {
        if (oldStunType == newStunType) return;

        bool hasNewStun = newStunType != ESTUN_TYPE.NONE;

        switch (oldStunType)
        {
            case ESTUN_TYPE.ACTION:
                Stun_Stop_Action_Client(hasNewStun);
                break;
            case ESTUN_TYPE.ACTION_SPEECH_TIMED:
                Stun_Stop_ActionSpeech_Client(hasNewStun);
                break;

            case ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED:
                Stun_Stop_ActionSpeech_NotTimed_Client(hasNewStun);
                break;
        }
    }

    /// <summary>
    /// Acts only on the local player. A bailiff's interaction or a juror's showing is
    /// force-cancelled when a stun starts.
    /// </summary>
    void ManageStunOnClient()
    {
        if (!isLocalPlayer) return;

        switch (Player.LocalPlayer.playerRole)
        {
            case ERole.BAILIFF:
                {
                    Player.LocalPlayer.PlayerBailiff.ForceCancelInteraction();
                    break;
                }
            case ERole.JURORS:
                {
                    Player.LocalPlayer.PlayerJuror.ForceCancelShowing();
                    break;
                }
        }
    }
}
