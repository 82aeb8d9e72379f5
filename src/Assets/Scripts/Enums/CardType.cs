/*
 * Card categories; None is -1, so Temoin, Object, Situation and Custom take 0 to 3.
 */
using UnityEngine;

public enum ECardType
{
    None = -1, Temoin, Object, Situation, Custom
}
