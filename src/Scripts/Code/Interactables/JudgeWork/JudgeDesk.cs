/*
 * The judge's desk, which shakes every player's camera when the judge strikes it with the hammer.
 * On client start, the judge's client is given authority so it can send the hit Command. A hit
 * sets the shake time, frequency and intensity to their base or max values depending on whether
 * the hammer was loaded. The hit then goes Command to ClientRpc, and every client plays particles,
 * a sound with a loading parameter and the shake.
 */
using Mirror;
using UnityEngine;

public class JudgeDesk : NetworkBehaviour, IToolInteractble, IOwnable
{
    [SerializeField] private Transform armTr;
    [SerializeField, ReadOnly] private bool isVerdict;

    [Header("VFX")] [SerializeField] private ParticleSystem hitFX;
    [SerializeField] private ParticleSystem loadedHitFX;


    [Header("ScreenShake")] [SerializeField]
    private float startingIntensity;

    [SerializeField] private float maxStartingIntensity;
    [SerializeField] private float frequencyGain;
    [SerializeField] private float maxFrequencyGain;
    [SerializeField] private float totalTime;
    [SerializeField] private float maxTotalTime;

    private bool inInteraction;

    public bool InInteraction
    {
        get => inInteraction;
        set => inInteraction = value;
    }

    public override void OnStartClient()
    {
        if (Player.LocalPlayer.playerRole == ERole.JUDGE)
        {
            // Authority lets this client call CmdHammerHit, which runs only for the owner.
            Player.LocalPlayer.AssignAuthority(netIdentity);
        }
    }

    /// <summary>
    /// Only a player in the JUDGE role may own the desk.
    /// </summary>
    public bool CanBeOwnedBy(Player player) => player.playerRole == ERole.JUDGE;
    
    public Transform InteractionTr => armTr;


    public void Interact(bool loaded, EHammerType eHammerType)
    {
        // With t fixed at 0 or 1, Lerp returns one endpoint: if totalTime is 0.2 and maxTotalTime
        // is 0.5, a loaded hit gives 0.5 and an unloaded one gives 0.2.
        float time = Mathf.Lerp(totalTime, maxTotalTime, loaded ? 1 : 0);
        float frequency = Mathf.Lerp(frequencyGain, maxFrequencyGain, loaded ? 1 : 0);
        float intensity = Mathf.Lerp(startingIntensity, maxStartingIntensity, loaded ? 1 : 0);
        HammerHit(intensity, frequency, time, loaded);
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
        // If the selected intensity is zero or less, the hit plays effects and sound but no shake.
        if (amplitudeGain > 0)
        {
            Player.LocalPlayer.CustomPlayerCameraFPS.StartShakeCamera(amplitudeGain, frequencyGain, time, false, loaded);
            Player.LocalPlayer.CustomPlayerCameraTPS.StartShakeCamera(amplitudeGain, frequencyGain, time, false, loaded);
        }
    }


    public void PlayFX(bool loaded)
    {
        if (hitFX != null)
        {
            ParticleSystem tmpFx = loaded ? loadedHitFX : hitFX;
            tmpFx.Stop();
            tmpFx.Play();
        }
    }

    public void PlayInteractionSound(bool loaded)
    {
        // The HammerLoading parameter is 1 for a loaded hit and 0 otherwise.
        AudioManager.instance.PlayeOneShotWithParam(FMODEvent.instance.hammerHitDesk, "HammerLoading", loaded ? 1 : 0,
            transform.position);
    }
}
