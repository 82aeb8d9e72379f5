/*
 * Serializable hammer uses: Speech, Witness and Decide (0 to 2).
 */
using UnityEngine;

[System.Serializable]
public enum EHammerType
{
    Speech,
    Witness,
    Decide
}
