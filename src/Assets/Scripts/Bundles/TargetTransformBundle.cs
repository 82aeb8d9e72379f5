/*
 * Target position and rotation tagged as SHOWING (0) or HIDDEN (1).
 */
using UnityEngine;

public enum ETargetTransformType
{
    SHOWING,
    HIDDEN
}

public struct TargetTransformStruct
{
    public Vector3 targetPos;
    public Quaternion targetRot;

    public ETargetTransformType type;
}
