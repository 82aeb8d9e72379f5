using Mirror;
using UnityEngine;

/*
 * Class used to change the desk of the NTC
 */
public class DeskTrapDoor : NetworkBehaviour, IOwnable {
    
    // isVerdict is a boolean to know what is the desk mode
    private bool isVerdict;
    private NetworkAnimator _networkAnimator;
    #region UNITY_CALLBACKS

    private void Awake() => _networkAnimator = GetComponent<NetworkAnimator>();
    public override void OnStartClient() {
       
        // Only the judge client owns the desk and polls for the hammer, which may not exist yet
        // when the desk spawns.
        if (Player.LocalPlayer.playerRole == ERole.JUDGE) {
            
            //Command to assign authority
            Player.LocalPlayer.AssignAuthority(netIdentity);
            
            // Invoke repeating the FindHammer method every 0.1 seconds
            InvokeRepeating(nameof(FindHammer), 0f, 0.1f);
        }
    }

    public bool CanBeOwnedBy(Player player) => player.playerRole == ERole.JUDGE;

    #endregion
    

    #region CLASSIC_BEHAVIOR 

    
    /*
     * Method called by FindHammer method
     * Used to swap desk mode when the Hammer change is type
     */
    void SwapDeskMode(EHammerType hammerType) {
        // Decide raises the verdict desk; Speech and Witness lower it. Any other hammer type
        // leaves the desk as it is.
        switch (hammerType) {
            case EHammerType.Decide:
                SwapPosition(true);
                break;
            case EHammerType.Speech:
            case EHammerType.Witness:
                SwapPosition(false);
                break;
        }
    }


    /*
     * This method is used to swap the desk
     * Calls the SetTrigger method in NetworkAnimator
     */
    public void SwapPosition(bool verdict) {

        // If the desk don't have to swap, stopping
        if (isVerdict == verdict) {
            return;
        }
        
        // Clients without authority leave isVerdict unchanged and never fire the trigger;
        // NetworkAnimator carries it to the others.
        if (!isOwned) {
            return;
        }
        // Recorded before triggering, so a repeated request for the same mode returns early.
        isVerdict = verdict;
        AudioManager.instance.PlayOneShot(FMODEvent.instance.transformDesk, transform.position);
        if (verdict) {
            _networkAnimator.SetTrigger("Verdict");
        }
        else {
             _networkAnimator.SetTrigger("Base");
        }
    }

    /*
     * This methos is just used to find the local player hammer
     * The player must be judge to find it
     */
    public void FindHammer() {

        // Finding the local player hammer
        if (Player.LocalPlayer.PlayerJudge != null) {

            JudgeHammer hammer = Player.LocalPlayer.PlayerJudge.Hammer;
            // The hammer isn't there yet; the next 0.1 s poll tries again.
            if (hammer == null) {
                return;
            }

            // re-subscribe with the hammer that appears
            // so we don't need to check with methods
            hammer.OnSelectHammer += SwapDeskMode;
            
            // If the hammer is not null, the method can be stoped.
            if (hammer != null) {
                // CancelInvoke with no arguments stops every Invoke on this component, so the
                // handler is added only once.
                CancelInvoke();
            }
        }
      
    }

    #endregion
}
