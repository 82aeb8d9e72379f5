/*
 * Serializable data holders for game state: card text and type, a player's name, role and seat
 * index, stun state, and witness names.
 */
using System;

[Serializable]
public struct ProofStruct
{
    public string content;
    public string tagline;

    public ECardType cardType;

    public ProofStruct(string title, string tagline, ECardType cardType)
    {
        // The constructor's title argument is stored in content.
        content = title;
        this.tagline = tagline;
        this.cardType = cardType;
    }
}

[Serializable]
public class PlayerData
{
    public string playerName;
    public ERole playerRole;

    public int emplacementIndex;

    /// <summary>
    /// Parameterless constructors leave strings null and numbers and enums at zero.
    /// </summary>
    public PlayerData() { }

    public PlayerData(string playerName, ERole role, int emplacementIndex)
    {
        this.playerName = playerName;
        this.playerRole = role;
        this.emplacementIndex = emplacementIndex;
    }
}

[Serializable]
public class StunData
{
    public bool loaded;
    public int stunCounter;
    public ESTUN_TYPE stunType;
    public ERole stunner;

    public StunData() { }
    public StunData(int stunCounter, bool loaded, ESTUN_TYPE stunType, ERole stunner)
    {
        this.stunCounter = stunCounter;
        this.loaded = loaded;
        this.stunType = stunType;
        this.stunner = stunner;
    }
}

[Serializable]
public class Witness
{
    public string witnessName;

    public Witness() { }
}

[Serializable]
public class WitnessGameData {
    public string witnessName;
    public string witness_ref;

    public WitnessGameData() { }

    public WitnessGameData(string witnessName, string witness_ref)
    {
        this.witnessName = witnessName;
        this.witness_ref = witness_ref;
    }
}
