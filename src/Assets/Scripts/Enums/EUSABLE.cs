/*
 * Usability states; NONE (0) is the default for unset fields.
 */
using UnityEngine;

public enum EUSABLE
{
    NONE,
    USABLE,
    NOTUSABLE,
    EMOTE,
    USABLESWITCH
}
