/*
 * Drives a networked player's head aim constraint and upper-body yaw. Init must run first, and
 * until then Update and LateUpdate do nothing. Each frame the local player moves the head target
 * to the point its controls report. Every instance eases the constraint weight toward a
 * server-synced target. LateUpdate then turns the body's yaw part way from its stored yaw toward
 * the main camera's, by baseWeight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using Mirror;

public class PlayerLookIk : NetworkBehaviour
{
    [Header("Head IK")]
    [SerializeField] MultiAimConstraint headAim;
    [SerializeField] float headWeightInterpolationSpeed;
    [SerializeField] Transform currentHeadTarget;

    [SyncVar] [ReadOnly] [SerializeField] float targetHeadWeight;

    [Header("Spine IK")]
    [ReadOnly] [SerializeField] float baseWeight;
    float initialWeight;
    [SerializeField] Transform bodyTr;
    Vector3 initialRot;

    [ReadOnly] [SerializeField] Vector3 headTargetPosition = Vector3.zero;
    public bool ShouldHeadMove { get; set; } = true;

    // Expose them as read-only outside the class
    public float BaseWeight => baseWeight;

    float xPos;
    float yPos;

    [SerializeField] [ReadOnly] bool isInit;

    public void Init()
    {
        baseWeight = 0.35f;

        // The role is read from the local player, not from this object, and it raises the body
        // turn from 0.35 to 0.85.
        if (Player.LocalPlayer.playerRole == ERole.BAILIFF)
        {
            baseWeight = 0.85f;
        }
        // Kept so ResetSpineTargetWeight can restore the role's default.
        initialWeight = baseWeight;

        targetHeadWeight = 1;
        headTargetPosition = currentHeadTarget.transform.localPosition;
        ResetInitialRot();


        isInit = true;
    }

    public void ResetInitialRot()
    {
        // Only the y part is used, as the yaw that LateUpdate turns the body away from.
        initialRot = transform.rotation.eulerAngles;
    }

    void Update()
    {
        if (!isInit)
        {
            return;
        }

        if (isLocalPlayer && ShouldHeadMove)
        {
            HeadIKMovement();
        }

        UpdateHeadWeight();
    }

    void LateUpdate()
    {
        if (!isInit)
        {
            return;
        }

        if (!isLocalPlayer)
        {
            return;
        }

        Vector3 bodyRot = bodyTr.rotation.eulerAngles;
        Vector3 camRot = Camera.main.transform.rotation.eulerAngles;

        // Angles are normalized to the range -180 to 180. LerpAngle takes the shorter way: an
        // initial yaw of 350 and a camera yaw of 10 at weight 0.35 give -3, the same as 357.
        bodyRot = NormalizeEuler(bodyRot);
        camRot = NormalizeEuler(camRot);

        // Pitch and roll stay the body's own; only the yaw follows the camera.
        Vector3 targetRot = new Vector3(bodyRot.x, Mathf.LerpAngle(initialRot.y, camRot.y, baseWeight), bodyRot.z);
        bodyTr.rotation = Quaternion.Euler(targetRot);

    }

    Vector3 NormalizeEuler(Vector3 euler)
    {
        return new Vector3(
            Mathf.DeltaAngle(0, euler.x),
            Mathf.DeltaAngle(0, euler.y),
            Mathf.DeltaAngle(0, euler.z)
        );
    }

    void HeadIKMovement()
    {
        xPos = Player.LocalPlayer.Controls.GetScreenCenterPosition().x;
        yPos = Player.LocalPlayer.Controls.GetScreenCenterPosition().y;

        headTargetPosition = new Vector3(xPos, yPos, Player.LocalPlayer.Controls.GetScreenCenterPosition().z);

        currentHeadTarget.transform.position = headTargetPosition;
    }

    public void SetHeadTargetWeight(float weight)
    {
        CmdSetHeadTargetWeight(weight);
    }

    public void ResetHeadTargetWeight()
    {
        CmdSetHeadTargetWeight(0);
    }

    [Command]
    void CmdSetHeadTargetWeight(float weight)
    {
        targetHeadWeight = weight;
    }

    public void UpdateHeadWeight()
    {
        // With a speed of 5 at 60 fps, each frame closes about 8% of the remaining gap. Once
        // deltaTime times speed reaches 1, the weight jumps straight to the target.
        float headWeight = Mathf.Lerp(headAim.weight, targetHeadWeight, Time.deltaTime * headWeightInterpolationSpeed);

        headAim.weight = headWeight;
    }

    internal void SetSpineTargetWeight(float weight)
    {
        // This is not sent over the network, and it only matters on the local player, where
        // LateUpdate reads it.
        baseWeight = weight;
    }

    internal void ResetSpineTargetWeight()
    {
        baseWeight = initialWeight;
    }
    
}
