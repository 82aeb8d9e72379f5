/*
 * Turns the accused's head through a multi-aim constraint. Init or StartJudgment picks what to
 * look at and sets full weight. Update eases the aim target toward that object each frame. The
 * verdict reaction fires the guilty or not-guilty animator trigger.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class AccusedIK : MonoBehaviour
{
    [SerializeField] private MultiAimConstraint headAim;
    [SerializeField] private Transform headTarget;
    [SerializeField] private Animator animator;
    [SerializeField] private float followSpeed = 5f;

    private Transform lookTarget;

    // The accused looks at the defense attorney's camera
    public void Init(Transform target)
    {
        lookTarget = target;
        headAim.weight = 1;
    }

    private void Update()
    {
        if (lookTarget == null)
            return;

        // The step is clamped to 1. At speed 5 and a 0.02 second frame it closes 10% of the gap,
        // while a frame of 0.2 seconds or more snaps the target straight there.
        headTarget.position = Vector3.Lerp(headTarget.position, lookTarget.position, Mathf.Clamp01(followSpeed * Time.deltaTime));
    }

    // At the verdict the accused turns to the judge
    public void StartJudgment()
    {
        lookTarget = GameObject.Find(Const.JUDGE_TR).transform;
        headAim.weight = 1;
    }

    public void StartAccusedReact(bool guilty)
    {
        animator.SetTrigger(guilty ? Const.ACCUSED_GUILTY_TRIGGER : Const.ACCUSED_NOT_GUILTY_TRIGGER);
    }
}
