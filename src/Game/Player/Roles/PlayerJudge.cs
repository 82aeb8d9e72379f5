/*
 * Lets the judge player's client send courtroom actions to the server and sends the results back
 * to clients through Mirror. Each public method forwards to a [Command] that runs on the server.
 * The server calls a game or lobby manager, then reaches all clients with a [ClientRpc] or only
 * the caller with a [TargetRpc]. Hammer setup starts from InitPlayerJudge on the local player. The
 * server spawns the hammer, then every client parents it under the scene object TR_Hammer and
 * caches its component, which ResetPlayerJudge clears.
 */
using UnityEngine;
using Mirror;

public class PlayerJudge : NetworkBehaviour {

    #region Hammer

    private JudgeHammer _hammer;
    public JudgeHammer Hammer => _hammer;

    [Header("Hammer")]
    [SerializeField] private GameObject hammerPrefab;
    [SerializeField] public Transform hammerHandTr;
    [SerializeField] public Transform hammerHandRest;
    [SerializeField] public Transform hammerLoad;

    public void InitPlayerJudge() {
        // Only the owning client may send this Command, so the other copies of this player skip
        // the call and the hammer is requested once per judge.
        if (!isLocalPlayer) return;

        CmdSpawnHammer();
    }
    [Command]
    private void CmdSpawnHammer() { 
        Transform hammerParentTr = GameObject.Find("TR_Hammer").transform;

        GameObject _newHammer = Instantiate(hammerPrefab, hammerParentTr);

        // Passing connectionToClient gives the calling client authority over the spawned hammer.
        NetworkServer.Spawn(_newHammer, connectionToClient);

        RpcHammerSpawned(_newHammer);
    }

    [ClientRpc]
    private void RpcHammerSpawned(GameObject hammer) {
        Transform hammerParentTr = GameObject.Find("TR_Hammer").transform;

        // Each client reparents the hammer and zeroes its local pose itself, so it sits at the
        // origin of TR_Hammer on every machine.
        hammer.transform.SetParent(hammerParentTr);
        hammer.transform.localPosition = Vector3.zero;
        hammer.transform.localRotation = Quaternion.identity;

        // _hammer is set on every client, not only the owner's, so Hammer is null until this RPC
        // arrives.
        _hammer = hammer.GetComponent<JudgeHammer>();
        _hammer.SetHammerParent(hammerHandTr, hammerHandRest, hammerParentTr, hammerLoad);
    }

    #endregion

    public void ResetPlayerJudge() {
        _hammer = null;
    }

    public void GiveSpeech(ERole role) { 
        CmdGiveSpeech(role);
    }

    [Command]
    private void CmdGiveSpeech(ERole role) {

        GameManager.instance.ManageSpeech(role);

    }

    public void RenderJudgement(bool guilty, bool confirm = false) { 
        CmdRenderJudgement(guilty, confirm);
    }

    [Command]
    private void CmdRenderJudgement(bool guilty, bool confirm) { 
        // When EndGame returns true, every client shows the verdict with the returned duration.
        // Otherwise only the calling judge is shown a confirmation for the same verdict.
        if(LobbyManager.instance.EndGame(confirm, out float gameDuration)) {
            RpcRenderJudgement(guilty, gameDuration);
        } 
        else {
            TargetJudgementConfirmation(guilty);
        }

    }

    [ClientRpc]
    private void RpcRenderJudgement(bool guilty, float gameDuration) {

        GameUI.instance.JudgementRendered(guilty, gameDuration);

    }

    [TargetRpc]
    private void TargetJudgementConfirmation(bool guilty) {

        GameUI.instance.ShowJudgmentConfirmation(guilty);

    }

    public void ToggleRejectProof(bool rejected, int boardIndex, ERole playerRole) {
        CmdToggleRejected(rejected, boardIndex, playerRole);
    }

    [Command]
    private void CmdToggleRejected(bool rejected, int boardIndex, ERole playerRole) {


        // The proof's UI state changes on all clients, while the toggle sound plays only for the
        // judge who sent it.
        RpcToggleRejected(rejected, boardIndex, playerRole);
        TargetToggleRejected();
    }

    [ClientRpc]
    private void RpcToggleRejected(bool rejected, int boardIndex, ERole playerRole) {
        GameUI.instance.ToggleRejectedProof(rejected, boardIndex, playerRole);
    }

    [TargetRpc]
    private void TargetToggleRejected() {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.toggleProof, default);
    }

    public void CallWitness(ERole role) {
        CmdCallWitness(role); 
    }

    [Command]
    private void CmdCallWitness(ERole role) {
        GameManager.instance.CallWitness(role);        
    }

    public void StartTwitchPoll(string subject) {
        CmdStartTwitchPoll(subject);
    }

    [Command]
    private void CmdStartTwitchPoll(string subject) {
        // The poll status is set on the server before the clients are told the subject.
        GameManager.instance.ChangeTwitchPollStatus(true);
        RpcTwitchPollStarted(subject);

    }

    [ClientRpc]
    private void RpcTwitchPollStarted(string subject) {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.twitchStartPoll, default);
        GameUI.instance.TwitchPollStarted(subject);
    }

    public void CloseTwitchPoll() {
        CmdCloseTwitchPoll();
    }

    [Command]
    private void CmdCloseTwitchPoll() {
        GameManager.instance.ChangeTwitchPollStatus(false);
        RpcTwitchPollStoped();
    }

    [ClientRpc]
    private void RpcTwitchPollStoped() {
        GameUI.instance.TwitchPollStoped();
    }
}
