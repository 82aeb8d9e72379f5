/*
 * A courtroom button that the judge strikes with a hammer tool to trigger a judge action for this
 * button's role. Only the owning client acts on a hit: it fires the networked "Hit" animation
 * trigger, sends the hit through a server Command to a ClientRpc so every client plays the
 * particles and sound, then calls the judge action chosen by the hammer type. The hover outline
 * appears only for a local judge holding a JudgeHammer.
 */
using Mirror;
using UnityEngine;

public class JudgeButton : NetworkBehaviour, IToolInteractble, IHoverable
{
    [SerializeField] private ERole role;
    [SerializeField] private Transform armTr;
    [SerializeField] private ParticleSystem hitFx;
    [SerializeField] private ParticleSystem loadedHitFx;

    private Outline _outline;

    public Outline Outline => _outline;

    public override void OnStartClient()
    {
        base.OnStartClient();
        // Hover, UnHover and Interact use these cached references, so they depend on this having
        // run first.
        _outline = GetComponentInChildren<Outline>();
        Outline.OutlineWidth = 0f;
        _networkAnimator = GetComponentInChildren<NetworkAnimator>();
        _desk = FindAnyObjectByType<JudgeDesk>();
    }

    public virtual void Hover()
    {
        if (Player.LocalPlayer.playerRole != ERole.JUDGE) return;
        // The `as` cast yields null unless the current interaction is a JudgeHammer, so other
        // tools leave the outline unchanged.
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction as JudgeHammer != null)
        {
            Outline.OutlineWidth = 5f;
        }
    }

    public virtual void UnHover()
    {
        if (Player.LocalPlayer.playerRole != ERole.JUDGE) return;

        if (Player.LocalPlayer.PlayerInteraction.currentInteraction as JudgeHammer != null)
        {
            Outline.OutlineWidth = 0f;
        }
    }

    private bool inInteraction;
    private NetworkAnimator _networkAnimator;
    private JudgeDesk _desk;

    public bool InInteraction
    {
        get => inInteraction;
        set => inInteraction = value;
    }

    public Transform InteractionTr => armTr;

    public void Interact(bool loaded, EHammerType eHammerType)
    {
        // Only the client with authority over this object acts, since the Command needs that
        // authority to reach the server.
        if (isOwned)
        {
            _networkAnimator.SetTrigger("Hit");
            switch (eHammerType)
            {
                case EHammerType.Speech:
                    // An amplitude of zero makes RpcHammerHit skip the camera shake, so button
                    // hits only play effects and sound.
                    HammerHit(0, 0, 0, loaded);
                    Player.LocalPlayer.PlayerJudge.GiveSpeech(role);
                    break;
                case EHammerType.Decide:
                    HammerHit(0, 0, 0, loaded);
                    // Passes true only for a button whose role is PROSECUTOR and false for any
                    // other role.
                    Player.LocalPlayer.PlayerJudge.RenderJudgement(role == ERole.PROSECUTOR, false);
                    break;
                case EHammerType.Witness:
                    HammerHit(0, 0, 0, loaded);
                    Player.LocalPlayer.PlayerJudge.CallWitness(role);
                    break;
            }
        }
    }

    public void HammerHit(float amplitudeGain, float frequencyGain, float time, bool loaded)
    {
        CmdHammerHit(amplitudeGain, frequencyGain, time, loaded);
    }


    [Command]
    private void CmdHammerHit(float amplitudeGain, float frequencyGain, float time, bool loaded)
    {
        RpcHammerHit(amplitudeGain, frequencyGain, time, loaded);
    }


    [ClientRpc]
    private void RpcHammerHit(float amplitudeGain, float frequencyGain, float time, bool loaded)
    {
        PlayFX(loaded);
        PlayInteractionSound(loaded);
        // This runs on every client and shakes that client's own first- and third-person cameras.
        if (amplitudeGain > 0)
        {
            Player.LocalPlayer.CustomPlayerCameraFPS.StartShakeCamera(amplitudeGain, frequencyGain, time, false, loaded);
            Player.LocalPlayer.CustomPlayerCameraTPS.StartShakeCamera(amplitudeGain, frequencyGain, time, false, loaded);
        }
    }

    public void PlayInteractionSound(bool loaded)
    {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.giveSpeech, transform.position);
    }

    public void PlayFX(bool loaded)
    {
        if (hitFx != null)
        {
            // The loaded flag picks which effect plays; Stop before Play restarts an effect that
            // is still running.
            ParticleSystem tmpFx = loaded ? loadedHitFx : hitFx;
            tmpFx.Stop();
            tmpFx.Play();
        }
    }
}
