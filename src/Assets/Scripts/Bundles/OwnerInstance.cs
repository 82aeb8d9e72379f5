/*
 * Courtroom roles, and OwnerData pairing a role with an emplacementIndex.
 */
using UnityEngine;

[System.Serializable]
public enum ERole
{
    UNDEFINED = 0,
    PROSECUTOR = 1,
    DEFENSE = 2,
    JUDGE = 3,
    WITNESS = 4,
    JOURNALIST = 5,
    BAILIFF = 6,
    JURORS = 7,
    PRESS = 8,
    /// <summary>
    /// Alias with value 0, so NONE == UNDEFINED and default(ERole) equals both.
    /// </summary>
    NONE = UNDEFINED,
}

public struct OwnerData
{
    public ERole role;
    public int emplacementIndex;
}
