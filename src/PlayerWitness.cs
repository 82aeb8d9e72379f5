/*
 * Moves the witness puppet between a chair and the stand and switches the local player's controls
 * to match. InitPlayerWitness finds the chair, stand and smoke effect by scene name and must run
 * before WitnessCalled. WitnessCalled treats UNDEFINED as a return to the chair and any other role
 * as a call to the stand for that side. Every call plays the smoke and a sound and teleports the
 * object; only the local player also gets the canvas, tooltip, animation and camera changes.
 */
using DG.Tweening;
using Mirror;
using UnityEngine;

public class PlayerWitness : NetworkBehaviour
{
    /// <summary>
    /// Side the witness is called for; UNDEFINED while seated.
    /// </summary>
    private ERole playingFor = ERole.UNDEFINED;
    private WitnessGameData currentWitness = null;

    private Transform chairTr;
    private Transform standTr;
    private bool isPleading = false;

    private ParticleSystem smokeHide;

    [SerializeField] private WitnessSign witnessSign;

    public void InitPlayerWitness()
    {
        this.chairTr = GameObject.Find("Puppet_Rig_Witness_Chair").transform;
        this.standTr = GameObject.Find("Puppet_Rig_Witness_Stand").transform;
        this.smokeHide = GameObject.Find("SmokeHide").GetComponent<ParticleSystem>();
    }

    public void WitnessCalled(ERole witnessCalled, WitnessGameData witness)
    {
        this.playingFor = witnessCalled;
        this.currentWitness = witness;
        this.smokeHide.Play();
        
        bool isCalledOnStand = witnessCalled != ERole.UNDEFINED;

        if (!isCalledOnStand)
        {
            AudioManager.instance.PlayOneShot(FMODEvent.instance.witnessToChair, Vector3.zero);
            this.transform.position = this.chairTr.position;
            this.transform.rotation = this.chairTr.rotation;
        }
        else
        {
            AudioManager.instance.PlayOneShot(FMODEvent.instance.witnessToStand, Vector3.zero);
            this.transform.position = this.standTr.position;
            this.transform.rotation = this.standTr.rotation;
            // The sign is set only on the stand path, so returning to the chair does not change
            // it.
            this.witnessSign.SetWitnessSign(witness.witness_ref, witnessCalled);
        }
        
        if (isLocalPlayer)
        {
            Player.LocalPlayer.PlayerLookIk.ResetInitialRot();

            GameUI.instance.StartWitnessCanvas(isCalledOnStand, witnessCalled, witness);

            if (isCalledOnStand)
            {
                ContextTutorial.Instance.ShowToolTip("WITNESS_CALLED");
                // The stand path sets both the trigger and the bool, while the chair path clears
                // only the bool.
                Player.LocalPlayer.NetworkAnimator.SetTrigger("Pleading_Trigger");
                Player.LocalPlayer.NetworkAnimator.animator.SetBool("Pleading_Bool", true);
                Player.LocalPlayer.PlayerAnimationEvent.StartPleadingAnimation(true);
                Player.LocalPlayer.PlayerEmote.CancelEmote();
                // Leaves first-person mode at the stand and restores it at the chair.
                Player.LocalPlayer.SetFPSMode(false, true);
                Player.LocalPlayer.PlayerLookIk.SetSpineTargetWeight(1);
            }
            else
            {
                ContextTutorial.Instance.ShowToolTip("WITNESS_REVOKED");
                Player.LocalPlayer.PlayerAnimationEvent.StartPleadingAnimation(false);
                Player.LocalPlayer.NetworkAnimator.animator.SetBool("Pleading_Bool", false);
                Player.LocalPlayer.PlayerEmote.CancelEmote();
                Player.LocalPlayer.SetFPSMode(true, true);
            }
        }
    }
    
    void Update()
    {
    }
}
