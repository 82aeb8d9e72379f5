/*
 * Drives a two-bone arm IK rig toward a chosen transform for a networked player. Init records the
 * arm target's starting pose and must run before Update does anything. The constraint weight
 * blends on every instance, because its goal value is a SyncVar set through server commands. Only
 * the local player moves and turns the arm target toward the chosen transform. StartArmTarget
 * raises the weight to 1 and ResetArmTarget lowers it to 0, each over a given time.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class PlayerArmIK : NetworkBehaviour
{
    [SerializeField][SyncVar] float trTime = 1;
    [SerializeField][SyncVar] float weightTime = 1;

    Vector3 initialTargetPos, currentArmPos;
    float armPosElapsedTime;
    Quaternion initialTargetRot, currentArmRot;
    float armRotElapsedTime;
    float currentArmWeight, armWeightElapsedTime;

    [SerializeField][ReadOnly] bool isInit;

    #region Arm IK
    [Header("Arm IK")]
    [SerializeField] TwoBoneIKConstraint armConstraint;
    [SerializeField] Transform armTarget;
    Transform target;

    [SerializeField][ReadOnly][SyncVar(hook = nameof(UpdatedArmWeight))] float targetArmWeight;
    #endregion

    #region Arm Init
    public void Init()
    {
        initialTargetPos = armTarget.position;
        initialTargetRot = armTarget.rotation;

        currentArmPos = initialTargetPos;
        currentArmRot = initialTargetRot;

        isInit = true;
    }
    #endregion

    private void Update()
    {
        if (!isInit)
        {
            return;
        }

        UpdateArmWeight();

        if (!isLocalPlayer)
        {
            return;
        }

        // Position and rotation follow the target only while the synced goal weight is above zero,
        // so after a reset the arm target stays where it last was.
        if (targetArmWeight > 0)
        {
            UpdateArmPos();
            UpdateArmRot();
        }
    }

    #region Arm Start & Stop
    public void StartArmTarget(Transform target, float postionDelay, float weightDelay = -1)
    {
        armPosElapsedTime = 0;
        armRotElapsedTime = 0;
        currentArmPos = armTarget.position;
        currentArmRot = armTarget.rotation;

        this.target = target;

        trTime = postionDelay;
        // A negative weightDelay reuses the position time: StartArmTarget(t, 0.5f) blends the
        // weight to 1 over 0.5 seconds.
        CmdSetArmWeight(1, weightDelay < 0 ? postionDelay : weightDelay);
    }

    [Command]
    void CmdSetArmWeight(float weight, float weightTime)
    {
        targetArmWeight = weight;
        this.weightTime = weightTime;
    }

    private void UpdateArmPos()
    {
        // Once the elapsed time reaches trTime the pose holds. Until then the lerp runs from the
        // pose captured in StartArmTarget and reads target.position each frame, so a moving target
        // is tracked.
        if(armPosElapsedTime / trTime >= 1)
        {
            return;
        }

        armPosElapsedTime += Time.deltaTime;
        armTarget.position = Vector3.Lerp(currentArmPos, target.position, Mathf.Clamp01(armPosElapsedTime / trTime));
    }
    private void UpdateArmRot()
    {
        if (armRotElapsedTime / trTime >= 1)
        {
            return;
        }

        armRotElapsedTime += Time.deltaTime;
        armTarget.rotation = Quaternion.Lerp(currentArmRot, target.rotation, Mathf.Clamp01(armRotElapsedTime/ trTime));
    }

    private void UpdateArmWeight()
    {
        armWeightElapsedTime += Time.deltaTime;
        // Example: blending from 0 to 1 with weightTime 0.5 gives a weight of 0.5 after 0.25
        // seconds, and it stays at 1 from 0.5 seconds on.
        armConstraint.weight = Mathf.Lerp(currentArmWeight, targetArmWeight, Mathf.Clamp01(armWeightElapsedTime / weightTime));
    }
    private void UpdatedArmWeight(float oldWeight, float newWeight)
    {
        // The new blend starts from the previous goal value, not the constraint's current weight,
        // and its timer restarts from zero.
        currentArmWeight = oldWeight;
        armWeightElapsedTime = 0;
    }

    public void ResetArmTarget(float resetTime)
    {
        CmdResetArm(resetTime);
    }

    [Command]
    public void CmdResetArm(float resetTime)
    {
        targetArmWeight = 0;
        weightTime = resetTime;
    }
    #endregion
}
