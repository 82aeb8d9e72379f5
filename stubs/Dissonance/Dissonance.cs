// Stands in for Dissonance voice chat: the comms session, player states, mutes and the broadcast trigger; no audio.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dissonance
{
    public enum CommActivationMode { None, VoiceActivation, PushToTalk, Open }

    public class VoicePlayerState
    {
        readonly DissonanceComms comms;
        float level;

        internal VoicePlayerState(DissonanceComms comms, string name, bool local)
        {
            this.comms = comms;
            Name = name;
            IsLocalPlayer = local;
        }

        public string Name { get; internal set; }
        public bool IsLocalPlayer { get; }
        public bool IsConnected { get; internal set; } = true;
        public bool IsLocallyMuted { get; set; }
        public float Volume { get; set; } = 1f;
        internal bool HasVoice => level > 0f;
        public bool IsSpeaking => IsConnected && HasVoice && (IsLocalPlayer ? comms.CanTransmit : !IsLocallyMuted);
        public float Amplitude => IsSpeaking ? level * (IsLocalPlayer ? comms.MicrophoneVolume : Volume) : 0f;

        /// <summary>
        /// Dissonance has no Speak method; this one sets the level that IsSpeaking and Amplitude
        /// read in place of incoming audio, with negative amplitudes clamped to zero.
        /// </summary>
        public void Speak(float amplitude) => level = Math.Max(0f, amplitude);
    }

    public class DissonanceComms : MonoBehaviour
    {
        readonly List<VoicePlayerState> players = new List<VoicePlayerState>();
        VoicePlayerState local;

        VoicePlayerState Local
        {
            get
            {
                if (local == null)
                    players.Add(local = new VoicePlayerState(this, "Voice" + Math.Abs(GetInstanceID()), true));
                return local;
            }
        }

        public string LocalPlayerName
        {
            get => Local.Name;
            set => Local.Name = value;
        }

        public IReadOnlyList<VoicePlayerState> Players => players;
        public bool IsMuted { get; set; }
        public string MicrophoneName { get; set; }
        public float MicrophoneVolume { get; set; } = 1f;
        internal bool HasVoice => Local.HasVoice;
        internal bool CanTransmit => !IsMuted && Array.Exists(FindObjectsByType<VoiceBroadcastTrigger>(FindObjectsSortMode.None), t => t.IsOpen);

        public event Action<VoicePlayerState> OnPlayerJoinedSession;
        public event Action<VoicePlayerState> OnPlayerLeftSession;

        void Awake()
        {
            _ = Local;
        }

        public VoicePlayerState FindPlayer(string playerId) => players.Find(p => p.Name == playerId);

        /// <summary>
        /// PlayerJoined and PlayerLeft are not Dissonance calls: they add and remove remote players
        /// by id by hand, where Dissonance learns of them from its network session, and they raise
        /// the same join and leave events.
        /// </summary>
        public VoicePlayerState PlayerJoined(string playerId)
        {
            VoicePlayerState state = FindPlayer(playerId);
            if (state != null)
                return state;
            players.Add(state = new VoicePlayerState(this, playerId, false));
            UnityEngine.Debug.Log($"[Dissonance] {playerId} joined the voice session");
            OnPlayerJoinedSession?.Invoke(state);
            return state;
        }

        public void PlayerLeft(string playerId)
        {
            VoicePlayerState state = FindPlayer(playerId);
            if (state == null || state.IsLocalPlayer)
                return;
            players.Remove(state);
            state.IsConnected = false;
            UnityEngine.Debug.Log($"[Dissonance] {playerId} left the voice session");
            OnPlayerLeftSession?.Invoke(state);
        }
    }

    public class VoiceBroadcastTrigger : MonoBehaviour
    {
        public CommActivationMode Mode = CommActivationMode.VoiceActivation;
        public bool isMicOn;
        public bool IsMuted;

        internal bool IsOpen => isActiveAndEnabled && !IsMuted && (Mode == CommActivationMode.Open || Mode == CommActivationMode.VoiceActivation || Mode == CommActivationMode.PushToTalk && isMicOn);

        public bool IsTransmitting
        {
            get
            {
                DissonanceComms comms = FindAnyObjectByType<DissonanceComms>();
                return IsOpen && comms && !comms.IsMuted && (Mode != CommActivationMode.VoiceActivation || comms.HasVoice);
            }
        }
    }
}
