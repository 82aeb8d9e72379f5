/*
 * Lip targets: right (RLIP, 0) or left (LLIP, 1).
 */
using UnityEngine;

public enum ELipTarget
{
    RLIP, LLIP
}
