/*
 * Game setup parameters pairing an evidence deck with the chosen map type.
 */
using UnityEngine;

public struct GameParams
{
    public EvidenceDeck evidenceDeck;
    public EMAP_TYPE MAP_TYPE;
}
