/*
 * Networked controller for one attorney player, either prosecutor or defense, built on Mirror.
 * Public methods run on the local client and send Commands. The server handlers update
 * GameManager, then drive UI, sound and scene props through ClientRpcs to every client or
 * TargetRpcs to the owner only. InitPlayerAttorney must run before any turn change or file look,
 * because it binds the bell, beacon and file references those paths use. myTurn and usedProofCount
 * are SyncVars, so values set on the server reach all clients.
 */
using System.Collections.Generic;
using FMODUnity;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAttorney : NetworkBehaviour
{
    private ERole playerRole;

    private AccusedIK _accusedIK;
    private AccusedFaces _accusedFace;
    
    private TurnBell bell;
    private Sirene sirene;
    private EvidenceFile file;

    [ReadOnly, SyncVar(hook = nameof(UpdatedTurn))] public bool myTurn;

    [ReadOnly, SyncVar]
    public int usedProofCount;

    /// <summary>
    /// Finds scene objects by role-specific names. Only PROSECUTOR and DEFENSE bind a bell, beacon
    /// and file. For DEFENSE, the local player also aims the accused's IK at its first-person
    /// camera.
    /// </summary>
    public void InitPlayerAttorney(ERole role)
    {
        playerRole = role;

        // Looked up for every role because CmdUseProof uses it on the server.
        _accusedFace = FindAnyObjectByType<AccusedFaces>();
        
        switch (role)
        {
            case ERole.PROSECUTOR:
                bell = GameObject.Find("Prosecutor_Bell").GetComponent<TurnBell>();
                sirene = GameObject.Find("Prosecutor_Beacon").GetComponent<Sirene>();
                file = GameObject.Find("Prosecutor_File").GetComponent<EvidenceFile>();
                break;

            case ERole.DEFENSE:
                if (isLocalPlayer)
                {
                    _accusedIK = FindAnyObjectByType<AccusedIK>();
                    _accusedIK.Init(Player.LocalPlayer.CustomPlayerCameraFPS.transform);
                }
                
                bell = GameObject.Find("Defense_Bell").GetComponent<TurnBell>();
                sirene = GameObject.Find("Defense_Beacon").GetComponent<Sirene>();
                file = GameObject.Find("Defense_File").GetComponent<EvidenceFile>();
                break;

            default:
                break;
        }
        
        bell.gameObject.SetActive(false);
    }

    /// <summary>
    /// SyncVar assignments only propagate when this runs on the server. Dropping _accusedIK means
    /// InitPlayerAttorney must run again to restore it.
    /// </summary>
    public void ResetPlayerAttorney()
    {
        usedProofCount = 0;
        myTurn = false;

        _accusedIK = null;
    }

    public void Update()
    {
    }

    public void SelectProofs()
    {
        if (isLocalPlayer)
        {
            CmdSelectProofs(playerRole);
        }
    }

    [Command]
    void CmdSelectProofs(ERole playerRole)
    {
        GameManager.instance.SelectProofs(connectionToClient, playerRole, out List<ProofStruct> proofs);

        // Update UI
        TargetProofSelected(proofs, playerRole);
    }

    [TargetRpc]
    private void TargetProofSelected(List<ProofStruct> proofDatas, ERole playerRole)
    {
        GameUI.instance.SetProof(proofDatas, playerRole);
    }

    #region ProofUI

    /// <summary>
    /// Client-side gate. It returns false without contacting the server if the player is already
    /// interacting or the synced usedProofCount has reached 5. A true result only means the command
    /// was sent.
    /// </summary>
    public bool UseProof(string title, string tagline, ECardType type)
    {
        if(Player.LocalPlayer.PlayerInteraction.HasInteracted) return false;
        if (usedProofCount >= 5) return false;

        CmdUseProof(title, tagline, type, playerRole);
        return true;
    }


    [Command]
    void CmdUseProof(string title, string tagline, ECardType type, ERole playerRole)
    {
        GameManager.instance.UseProof(playerRole);

        _accusedFace.GetNewHeadSpriteIndex();
        
        RpcUsedProof(title, tagline, type, playerRole);
        TargetUsedProof();
    }

    [ClientRpc]
    private void RpcUsedProof(string title, string tagline, ECardType type, ERole playerRole)
    {
        GameUI.instance.ShowProofUI(title, tagline, type, playerRole);
    }

    [TargetRpc]
    void TargetUsedProof()
    {
        if (usedProofCount >= 5)
        {
            GameUI.instance.HideCards();
        }
        
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
    }

    #endregion

    #region Speech

    public void GiveBackSpeech(Vector3 position)
    {
        CmdGiveBackSpeech(position);
    }

    [Command]
    void CmdGiveBackSpeech(Vector3 position)
    {
        // Uses the server's copy of myTurn, so a request sent outside this player's turn changes
        // nothing and triggers no RPCs.
        if(!myTurn) return;
        
        GameManager.instance.ManageSpeech(ERole.UNDEFINED);
        RpcGiveBackSpeech(position);
        
        TargetSpeechGivenBack();
    }

    [ClientRpc]
    void RpcGiveBackSpeech(Vector3 position)
    {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.giveBackSpeech, position);
    }
    
    [TargetRpc]
    void TargetSpeechGivenBack()
    {
        GameUI.instance.ShowDisabled(true);
        GameUI.instance.EnableWitnessCall(false);
        Player.LocalPlayer.PlayerArmIK.ResetArmTarget(0.2f);
    }

    #endregion

    #region Defense

    public void SendAccusation(string defendant, string charges, AccusedTexture msg)
    {
        CmdSendAccusation(defendant, charges, msg);
    }

    [Command]
    void CmdSendAccusation(string defendant, string charges, AccusedTexture msg)
    {
        GameManager.instance.SendAccusation(defendant, charges);
        RpcAccusationSent(defendant, charges, msg);
    }

    /// <summary>
    /// includeOwner is set, so the sender also receives the accusation UI update.
    /// </summary>
    [ClientRpc(includeOwner = true)]
    void RpcAccusationSent(string defendant, string charges, AccusedTexture msg)
    {
        GameUI.instance.AccusationSent(defendant, charges, msg);
    }

    #endregion

    #region Turn

    /// <summary>
    /// SyncVar hook, run on clients when myTurn changes. Bell and beacon update on every client,
    /// but the UI and the SPEECH tooltip change only for the local player.
    /// </summary>
    void UpdatedTurn(bool oldValue, bool newValue)
    {
        bell.UpdatTurn(newValue);
        UpdateSireneTurnStatus(newValue);

        if (newValue && isLocalPlayer)
        {
            GameUI.instance.ShowDisabled(false);
            GameUI.instance.EnableWitnessCall(true);
                
            ContextTutorial.Instance.ShowToolTip("SPEECH");
        }
        else if(!newValue && isLocalPlayer)
        {
            GameUI.instance.EnableWitnessCall(false);
            GameUI.instance.ShowDisabled(true);
                
        }
    }

    public void UpdateSireneTurnStatus(bool turn)
    {
        sirene.UpdateTurnStatus(turn);
    }

    public void UpdateSireneMuteStatus(bool mute)
    {
        sirene.UpdateMuteStatus(mute);
    }

    #endregion

    #region File

    /// <summary>
    /// Local player only. The command makes every client animate this player's file prop. Locally,
    /// the deck trigger fires only when opening, Deck_Bool follows the flag, and FPS mode is off
    /// while the file is open.
    /// </summary>
    public void LookAtFile(bool look)
    {
        CmdLookingAtFile(look);
        
        if (look)
        {
            Player.LocalPlayer.NetworkAnimator.SetTrigger("Deck_Trigger");
        }
        Player.LocalPlayer.PlayerAnimationEvent.OpenFileAnimation(look);
        Player.LocalPlayer.NetworkAnimator.animator.SetBool("Deck_Bool", look);
        
        Player.LocalPlayer.SetFPSMode(!look, true);
    }
    
    [Command]
    void CmdLookingAtFile(bool look)
    {
        RpcLookingAtFile(look);
    }
    [ClientRpc]
    void RpcLookingAtFile(bool look)
    {
        file.UpdatedStatus(look);
    }

    #endregion
    #region Call Witness

        public void AskWitness()
        {
            CmdAskWitness(playerRole);
    
        }
        
        [Command]
        void CmdAskWitness(ERole role)
        {
            GameManager.instance.Stat_AskedWitness(role);
            RpcWitnessAsked(role);
        }

        [ClientRpc]
        void RpcWitnessAsked(ERole role)
        {
            GameUI.instance.WitnessAsked(role);
        }
    #endregion
}
