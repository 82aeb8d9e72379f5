/*
 * Receives animation events from a player model and forwards them to prop animators for the file
 * deck, newspaper, handcuffs and witness sign, as well as to the scene's dog and the local
 * bailiff. Triggers on the file and the sign go through NetworkAnimator. Bools, and every trigger
 * on the other props, use a plain Animator.
 */
using Mirror;
using UnityEngine;

public class PlayerAnimationEvent : MonoBehaviour
{
    [SerializeField] NetworkAnimator fileNetworkAnimator;
    [SerializeField] Animator newPaperNetworkAnimator;
    [SerializeField] Animator handCuffsNetworkAnimator;
    [SerializeField] Animator handCuffsBailiffNetworkAnimator;
    [SerializeField] NetworkAnimator witnessPancarteNetworkAnimator;

    /// <summary>
    /// Animation event for the sound of the deskslam
    /// </summary>
    public void PlayDeskSlamAudio()
    {
    }

    /// <summary>
    /// Animation event to open or close the file
    /// </summary>
    public void OpenFileAnimation(bool open)
    {
        if (open)
        {
            fileNetworkAnimator.SetTrigger("Open_Deck_Trigger");
        }
        else
        {
            fileNetworkAnimator.SetTrigger("Close_Deck_Trigger");
        }
    }

    public void PlayNewpapeerAnimationEvent()
    {
        newPaperNetworkAnimator.SetTrigger("Publishing_Trigger");
    }

    internal void StartPleadingAnimation(bool start)
    {
        if (start)
        {
            // Start fires the trigger and sets the bool so the sign stays raised; stop clears only
            // the bool.
            AudioManager.instance.PlayOneShot(FMODEvent.instance.witnessDrawPanneau, Vector3.zero);
            witnessPancarteNetworkAnimator.SetTrigger("Pleading_Trigger");
            witnessPancarteNetworkAnimator.animator.SetBool("Pleading_Bool", true);
        }
        else
        {
            AudioManager.instance.PlayOneShot(FMODEvent.instance.witnessDropPanneau, Vector3.zero);
            witnessPancarteNetworkAnimator.animator.SetBool("Pleading_Bool", false);
        }
    }

    public void PlayHandcuffedInteractionAnimationEvent()
    {
        handCuffsBailiffNetworkAnimator.SetTrigger("Handcuff_Interaction_Trigger");
    }

    public void PlayHandcuffedStartAnimationEvent()
    {
        handCuffsNetworkAnimator.SetTrigger("Handcuffed_Trigger");
        handCuffsNetworkAnimator.SetBool("Handcuffed_Bool", true);
    }

    public void PlayHandcuffedStopAnimationEvent()
    {
        handCuffsNetworkAnimator.SetBool("Handcuffed_Bool", false);
    }

    public void PlayDogPetted()
    {
        // With no Dog in the scene the event does nothing; otherwise whichever Dog the search
        // returns is petted.
        if (FindAnyObjectByType<Dog>() is not Dog dog)
        {
            return;
        }

        dog.Petted();
    }

    public void DogPettedInteractionDone()
    {
        // Only a local player whose role is BAILIFF ends its petting; with any other role, or with
        // no local player, the event is ignored.
        if (!Player.LocalPlayer)
        {
            return;
        }

        if (Player.LocalPlayer.playerRole != ERole.BAILIFF)
        {
            return;
        }

        Player.LocalPlayer.PlayerBailiff.StopPetting();
    }
    public void ResetPlayerAnimationEvent()
    {
        handCuffsNetworkAnimator.SetBool("Handcuffed_Bool", false);
    }

    public void ResetLocalPlayerAnimationEvent()
    {
        fileNetworkAnimator.SetTrigger("Close_Deck_Trigger");
        witnessPancarteNetworkAnimator.animator.SetBool("Pleading_Bool", false);
        // Clearing the pending trigger keeps a queued Pleading_Trigger from raising the sign again
        // after the reset.
        witnessPancarteNetworkAnimator.animator.ResetTrigger("Pleading_Trigger");
    }
}
