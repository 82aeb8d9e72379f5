/*
 * Shows a floating name tag above a player, with a role-specific label and voice status icons, and
 * turns it each frame to match the main camera. InitPlayerCanvas runs only on the local player
 * with Steam running. It sets the synced name and role, hides the local player's own tag and
 * subscribes to local mute changes. The SyncVar hooks then push the name into every localized
 * string, choose which role label is visible and toggle the locally-muted icon. The public Updated
 * methods toggle the other icons directly.
 */
using System.Collections.Generic;
using Mirror;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class PlayerCanvas : NetworkBehaviour
{
    [SerializeField] Canvas playerNameCanvas;
    [SerializeField] List<LocalizeStringEvent> localizeStrings;
    [SerializeField] TMP_Text judgeplayerName, prosecutorPlayerName, defensePlayerName, jurorPlayerName;
    [SerializeField] Image micMutedImg, locallyMicMutedImg, actionStunImg, speechDetectedImg;

    [SerializeField][ReadOnly][SyncVar(hook = nameof(UpdatedName))] string playerName;
    [SerializeField][ReadOnly][SyncVar(hook = nameof(UpdatedRole))] ERole role;
    [SerializeField][ReadOnly][SyncVar(hook = nameof(UpdatedLocallyMuteStatus))] bool mutedLocally;

    Dissonance.VoicePlayerState localPlayerState;

    #region Init
    public void InitPlayerCanvas(ERole playerRole)
    {
        if (SteamManager.Initialized && isLocalPlayer)
        {
            //Set local player's steam name on events
            playerName = SteamFriends.GetPersonaName();
            role = playerRole;

            playerNameCanvas.enabled = false;
            VoiceManager.instance.OnLocalPlayerMute += OnLocallyMuteStatusChanged;
        }
    }

    private void UpdatedName(string oldName, string newName)
    {
        // Each listed LocalizeStringEvent must carry a "playerName" string variable; otherwise the
        // cast gives null and setting Value throws.
        localizeStrings.ForEach(x => (x.StringReference["playerName"] as UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable).Value = newName);

        if (isLocalPlayer)
        {
            return;
        }

        // Only other players' tags are switched on here; the local tag stays as InitPlayerCanvas
        // left it.
        playerNameCanvas.enabled = true;
    }
    private void UpdatedRole(ERole oldRole, ERole newRole)
    {
        // All four labels are hidden first so at most one is visible. Witness, journalist, bailiff
        // and jurors share the juror label, and any other role shows none.
        judgeplayerName.gameObject.SetActive(false);
        defensePlayerName.gameObject.SetActive(false);
        prosecutorPlayerName.gameObject.SetActive(false);
        jurorPlayerName.gameObject.SetActive(false);

        switch (newRole)
        {
            case ERole.JUDGE:
                judgeplayerName.gameObject.SetActive(true);
                break;
            case ERole.DEFENSE:
                defensePlayerName.gameObject.SetActive(true);
                break;
            case ERole.PROSECUTOR:
                prosecutorPlayerName.gameObject.SetActive(true);
                break;
            case ERole.WITNESS:
            case ERole.JOURNALIST:
            case ERole.BAILIFF:
            case ERole.JURORS:
                jurorPlayerName.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void OnLocallyMuteStatusChanged(bool mute) => mutedLocally = mute;

    private void UpdatedLocallyMuteStatus(bool oldStatus, bool newStatus) => locallyMicMutedImg.enabled = newStatus;
    #endregion

    #region Voice Detected Updates
    public void UpdatedMuteStatus(bool newValue)
    {
        micMutedImg.enabled = newValue;
    }
    public void UpdatedActionStunned(bool v) => actionStunImg.enabled = v;

    public void UpdatedSpeechDetected(bool newValue) => speechDetectedImg.enabled = newValue;
    #endregion

    private void LateUpdate()
    {
        if (Camera.main != null)
        {
            // Matching the camera's forward and up vectors, rather than aiming at the camera's
            // position, keeps the tag parallel to the screen.
            transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
                Camera.main.transform.rotation * Vector3.up);
        }
    }
}
