/*
 * Shows or hides a witness figure on behalf of a role and drives its pleading animation.
 * WitnessBotCalled stores the role and witness and plays a smoke effect. It then either hides the
 * object for NONE, or sets the sign and shows the object. Afterward it sets the pleading trigger
 * and bool both on its own Animator and on the sign's Animator through AnimationEventDummy.
 * StartWitnessBot hides the chair and witness object, resets the sign, and moves the bot onto
 * standTr.
 */
using Mirror;
using UnityEngine;

public class WitnessBot : MonoBehaviour
{
    [SerializeField, ReadOnly] private ERole playingFor = ERole.NONE;

    [SerializeField, ReadOnly] private WitnessGameData currentWitness;

    [SerializeField] private GameObject chair;
    [SerializeField] private GameObject witnessObj;

    [SerializeField] private Transform standTr;

    [SerializeField] private Animator animator;

    [SerializeField] private WitnessSign witnessSign;

    [SerializeField] private ParticleSystem smokeHide;
    [SerializeField] AnimationEventDummy animationEventDummy;

    public void WitnessBotCalled(ERole role, WitnessGameData witness)
    {
        playingFor = role;
        currentWitness = witness;

        smokeHide.Play();
        if (role == ERole.NONE)
        {
            gameObject.SetActive(false);
        }
        else
        {
            witnessSign.SetWitnessSign(witness.witness_ref, role);
            gameObject.SetActive(true);
        }

        // With NONE, the trigger is skipped and Pleading_Bool is cleared on both Animators, which
        // ends any pleading already under way.
        var pleadingForBot = role != ERole.NONE;

        if (pleadingForBot)
        {
            animator.SetTrigger("Pleading_Trigger");

        }
        animationEventDummy.StartPleadingAnimationWitnessBot(pleadingForBot);
        animator.SetBool("Pleading_Bool", pleadingForBot);

    }

    internal void StartWitnessBot()
    {
        chair.SetActive(false);
        witnessObj.SetActive(false);
        witnessSign.InitSign();

        transform.position = standTr.position;
        transform.rotation = standTr.rotation;
    }
}
