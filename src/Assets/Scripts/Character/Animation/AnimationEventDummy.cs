/*
 * Forwards animation calls to five separately assigned Animators (file, card, newspaper, handcuffs
 * and witness sign) by setting named triggers and bools on them. The pleading and handcuff pairs
 * work the same way: the start method fires a trigger and sets a bool to true, and the stop method
 * only sets that bool back to false. WitnessBot drives the witness sign through
 * StartPleadingAnimationWitnessBot, which combines the pleading start and stop into one call.
 */
using UnityEngine;

public class AnimationEventDummy : MonoBehaviour
{
    [SerializeField] private Animator fileNetworkAnimator;
    [SerializeField] private Animator cardNetworkAnimator;
    [SerializeField] private Animator newPaperNetworkAnimator;
    [SerializeField] private Animator handCuffsNetworkAnimator;
    [SerializeField] private Animator witnessPancarteNetworkAnimator;
    public void PlayDeskSlamAudio()
    {
    }

    public void PlayWitnessPancarteStartAnimationEvent()
    {
        witnessPancarteNetworkAnimator.SetTrigger("Pleading_Trigger");
        witnessPancarteNetworkAnimator.SetBool("Pleading_Bool", true);
    }

    /// <summary>
    /// True gives the same trigger and bool pair as PlayWitnessPancarteStartAnimationEvent, and
    /// false gives the same as PlayWitnessPancarteStopAnimationEvent. WitnessBot passes true
    /// whenever its role is not NONE.
    /// </summary>
    internal void StartPleadingAnimationWitnessBot(bool start)
    {
        if (start)
        {
            witnessPancarteNetworkAnimator.SetTrigger("Pleading_Trigger");
            witnessPancarteNetworkAnimator.SetBool("Pleading_Bool", true);
        }
        else
        {
            witnessPancarteNetworkAnimator.SetBool("Pleading_Bool", false);
        }
    }

    /// <summary>
    /// Only clears Pleading_Bool and fires no trigger, like the handcuff stop method below.
    /// </summary>
    public void PlayWitnessPancarteStopAnimationEvent()
    {
        witnessPancarteNetworkAnimator.SetBool("Pleading_Bool", false);
    }

    public void OpenFileAnimationEvent()
    {
        fileNetworkAnimator.SetTrigger("Open_Deck_Trigger");
    }

    public void CloseFileAnimationEvent()
    {
        fileNetworkAnimator.SetTrigger("Close_Deck_Trigger");
    }

    public void PlayEvidenceAnimationEvent()
    {
        cardNetworkAnimator.SetTrigger("Play_Evidence_Trigger");
    }

    public void PlayNewpapeerAnimationEvent()
    {
        newPaperNetworkAnimator.SetTrigger("Publishing_Trigger");
    }

    /// <summary>
    /// Fires the trigger and raises Handcuffed_Bool together. PlayHandcuffedStopAnimationEvent
    /// later clears only the bool.
    /// </summary>
    public void PlayHandcuffedStartAnimationEvent()
    {
        handCuffsNetworkAnimator.SetTrigger("Handcuffed_Trigger");
        handCuffsNetworkAnimator.SetBool("Handcuffed_Bool", true);
    }

    public void PlayHandcuffedStopAnimationEvent()
    {
        handCuffsNetworkAnimator.SetBool("Handcuffed_Bool", false);
    }
}
