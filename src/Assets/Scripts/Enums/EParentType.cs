/*
 * Parent targets: body, hand, rest, or NONE (3).
 */
using UnityEngine;

public enum EPARENT_TYPE
{
    BODY,
    HAND,
    REST,
    NONE
}
