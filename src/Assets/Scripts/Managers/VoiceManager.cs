using System;
using System.Collections;
using Dissonance;
using UnityEngine;

public class VoiceManager : MonoBehaviour
{
    public static VoiceManager instance;

    /// <summary>
    /// Order matters: a saved ACTIVATION_MODE of 0 is push-to-talk, 1 is voice activation and 2 is
    /// open.
    /// </summary>
    private static readonly CommActivationMode[] activationModes = { CommActivationMode.PushToTalk, CommActivationMode.VoiceActivation, CommActivationMode.Open };

    public event Action<bool> OnLocalPlayerMute;

    private DissonanceComms _comms;
    private VoiceBroadcastTrigger _broadcastTrigger;

    /// <summary>
    /// Looked up on first use and cached. Unity's bool check treats a destroyed component as
    /// missing, so that case triggers a new search.
    /// </summary>
    private DissonanceComms Comms => _comms ? _comms : _comms = FindAnyObjectByType<DissonanceComms>();
    private VoiceBroadcastTrigger BroadcastTrigger => _broadcastTrigger ? _broadcastTrigger : _broadcastTrigger = FindAnyObjectByType<VoiceBroadcastTrigger>();

    private void Awake()
    {
        instance = this;
    }

    private async void Start()
    {
        // Settings are stored as floats and cast to int where an index is needed. With nothing
        // saved, the defaults are mic index 0, volume 0.8 and voice activation.
        SetMicrophoneName((int)await SaveService.Client.Load<float>("MIC", "0"));
        AdjusteMicVolume(await SaveService.Client.Load<float>("MIC_VOLUME", "0.8"));
        ChangeVoiceActivationMode((int)await SaveService.Client.Load<float>("ACTIVATION_MODE", "1"));
    }

    public IEnumerator GetPlayerState(string playerId, Action<VoicePlayerState> callback)
    {
        VoicePlayerState state = null;
        // Polls every frame until the player is known to the voice session. The callback never
        // runs if that player never appears.
        yield return new WaitUntil(() => (state = Comms.FindPlayer(playerId)) != null);
        callback(state);
    }

    public void MuteLocalPlayer(bool mute)
    {
        Comms.IsMuted = mute;
        OnLocalPlayerMute?.Invoke(mute);
    }

    public void MutePlayer(string playerId, bool mute)
    {
        // The local player is muted through the session-wide flag so that OnLocalPlayerMute also
        // fires.
        if (playerId == Comms.LocalPlayerName)
        {
            MuteLocalPlayer(mute);
            return;
        }

        VoicePlayerState state = Comms.FindPlayer(playerId);
        if (state != null)
        {
            state.IsLocallyMuted = mute;
        }
    }

    public void SetMicrophoneName(int index)
    {
        string[] devices = Microphone.devices;
        // Any out-of-range index, including a negative one or any index when no devices exist,
        // sets null.
        Comms.MicrophoneName = index >= 0 && index < devices.Length ? devices[index] : null;
    }

    public void AdjusteMicVolume(float volume)
    {
        Comms.MicrophoneVolume = volume;
    }

    public void ChangeVoiceActivationMode(int mode)
    {
        // Out-of-range modes are clamped. For example, 5 becomes Open and -1 becomes push-to-talk.
        BroadcastTrigger.Mode = activationModes[Mathf.Clamp(mode, 0, activationModes.Length - 1)];
    }
}
