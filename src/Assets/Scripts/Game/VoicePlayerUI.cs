/*
 * Shows one player's name and speaking icon. Initialize sets two SyncVars. When the values reach a
 * client, the hooks fetch the Steam persona name and start a VoiceManager coroutine that stores
 * the player's voice state. Update lights the icon each frame while that state says the player is
 * speaking, and keeps it off until the state arrives. On client start the UI moves under the
 * lobby's voice holder when LobbyUI exists.
 */
using Dissonance;
using Mirror;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VoicePlayerUI : NetworkBehaviour
{
    [SerializeField] private TMP_Text nameTxt;
    [SerializeField] private Image speakingImg;

    [SyncVar(hook = nameof(UpdatedSteamId))]
    private ulong _steamID;
    [SyncVar(hook = nameof(UpdatedPlayerId))]
    private string _playerId;

    private VoicePlayerState _voicePlayerState;

    public void Initialize(ulong steamID, string playerId)
    {
        _steamID = steamID;
        _playerId = playerId;
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        if (LobbyUI.instance)
        {
            transform.SetParent(LobbyUI.instance.VoicePlayerUiHolder, false);
        }
    }

    void UpdatedSteamId(ulong oldSteamId, ulong newSteamId)
    {
        nameTxt.text = SteamFriends.GetFriendPersonaName(new CSteamID(newSteamId));
    }

    void UpdatedPlayerId(string oldId, string newId)
    {
        StartCoroutine(VoiceManager.instance.GetPlayerState(newId, state => _voicePlayerState = state));
    }

    void Update()
    {
        speakingImg.enabled = _voicePlayerState != null && _voicePlayerState.IsSpeaking;
    }
}
