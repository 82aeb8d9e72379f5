/*
 * Stun kinds; NONE is 0, the value of any unset field.
 */
using Mirror;
using UnityEngine;

public enum ESTUN_TYPE
{
    NONE,
    ACTION,
    ACTION_SPEECH_TIMED,
    ACTION_SPEECH_NOT_TIMED
}
