/*
 * Moves two lip targets between start and end points in step with the local player's voice
 * amplitude, shared through Mirror. InitLipSync must run first: it copies both LipTargets' start
 * and end transforms and sets isInit only if all four exist. On the owning client FixedUpdate
 * remaps the amplitude, discards quiet values and sends the rest to the server, whose SyncVar hook
 * calls StartLipSync. The coroutine opens the lips and then closes them again, and isAbleToSync
 * and lipsCo together allow only one animation at a time.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class PlayerLipsync : NetworkBehaviour
{
    [SerializeField]
    LipTarget rLipTarget;
    [SerializeField]
    LipTarget lLipTarget;

    [Header("Lip Sync")]
    [ReadOnly]
    [SerializeField]
    private Transform rLipStart;
    [ReadOnly]
    [SerializeField]
    private Transform rLipEnd;
    [ReadOnly]
    [SerializeField]
    private Transform lLipStart;
    [ReadOnly]
    [SerializeField]
    private Transform lLipEnd;
    [ReadOnly]
    [SerializeField]
    public bool isInit;

    Player _player;
    [ReadOnly]
    [SerializeField]
    [SyncVar(hook = nameof(UpdatedVoiceEnergy))]
    private float voiceEnergy = 0;

    Coroutine lipsCo;
    [SerializeField]
    private float interpolationSpeed = 3f;
    private float elapsedTime = 0f;

    [SerializeField]
    [ReadOnly]
    private bool isAbleToSync = true;
    public void InitLipSync()
    {
        rLipStart = rLipTarget?.start;
        rLipEnd = rLipTarget?.end;
        lLipStart = lLipTarget?.start;
        lLipEnd = lLipTarget?.end;
        if (rLipStart && rLipEnd && lLipStart && lLipEnd)
            isInit = true;
    }
    public void ResetLipSync()
    {
        isInit = false;
    }

    private void FixedUpdate()
    {
        if (!isInit) return;

        // Only the owner samples its voice; other clients receive voiceEnergy through the SyncVar.
        if (!isLocalPlayer) return;
        if (Player.LocalPlayer._voicePlayerState == null) return;

        if (Player.LocalPlayer.IsStunned)
        {
            // During speech stuns no new energy is sent, so the lips stay still.
            if(Player.LocalPlayer.CurrentStunType == ESTUN_TYPE.ACTION_SPEECH_TIMED || Player.LocalPlayer.CurrentStunType == ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED)
            {
                return;
            }
        }
            
        // An amplitude of 0.06 remaps to 0.4, while 0.3 remaps to 2 and is clamped to 1; anything
        // under 0.2 after that is dropped.
        float voiceEnergy = Player.LocalPlayer._voicePlayerState.Amplitude.Remap(0f, 0.15f, 0f, 1f);
        voiceEnergy = Mathf.Clamp(voiceEnergy, 0f, 1f);

        if (voiceEnergy < 0.2f) return;
        // isAbleToSync is false while an animation runs on this client, so no commands are sent
        // until it finishes.
        if (isAbleToSync)
            CmdSetVoiceEnergy(voiceEnergy);
    }
    [Command]
    private void CmdSetVoiceEnergy(float voiceEnergy)
    {
        this.voiceEnergy = voiceEnergy;
    }

    public void StartLipSync(double targetAudioEnergy, System.Action<bool> callback)
    {
        if (isInit)
        {
            if (lipsCo != null)
                return;
            lipsCo = StartCoroutine(StartLipSyncCo(targetAudioEnergy, callback));
        }
    }
    /// <summary>
    /// Mirror runs this hook only when the value changes, so a repeat of the same energy does not
    /// replay the animation.
    /// </summary>
    void UpdatedVoiceEnergy(float old, float newValue)
    {
        StartLipSync(newValue, (b) =>
        {
            if (b)
            {
                isAbleToSync = true;
                // Clearing lipsCo is what lets StartLipSync start the next coroutine, since it
                // returns early while lipsCo is set.
                lipsCo = null;
            }
        });
    }

    IEnumerator StartLipSyncCo(double targetAudioEnergy, System.Action<bool> callback)
    {
        // Wait Until we can be sync
        yield return new WaitUntil(() => isAbleToSync);
        isAbleToSync = false;

        // Lip Sync
        float startingAudioEnergy = 0f; // Initial audio energy value
        elapsedTime = 0f;

        // With interpolationSpeed 3 each phase lasts about a third of a second; t can pass 1 on
        // the last frame, but both Lerp calls clamp it.
        while (interpolationSpeed * elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime;
            float t = interpolationSpeed * elapsedTime;

            float audioEnergy = Mathf.Lerp(startingAudioEnergy, (float)targetAudioEnergy, t);

            lLipTarget.transform.position = Vector3.Lerp(lLipStart.position, lLipEnd.position, audioEnergy);
            rLipTarget.transform.position = Vector3.Lerp(rLipStart.position, rLipEnd.position, audioEnergy);

            yield return null;
        }

        elapsedTime = 0f;
        // The second phase closes the lips from the target energy back to 0.
        while (interpolationSpeed * elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime;
            float t = interpolationSpeed * elapsedTime;

            float audioEnergy = Mathf.Lerp((float)targetAudioEnergy, 0, t);

            lLipTarget.transform.position = Vector3.Lerp(lLipStart.position, lLipEnd.position, audioEnergy);
            rLipTarget.transform.position = Vector3.Lerp(rLipStart.position, rLipEnd.position, audioEnergy);

            yield return null;
        }
        // This runs only after both phases finish; a StartLipSync call made while lipsCo is set is
        // dropped, not queued.
        callback.Invoke(true);
    }
}
