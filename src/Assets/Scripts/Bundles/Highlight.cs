/*
 * Mirror network message carrying an array of Highlight entries.
 */
using Mirror;
using UnityEngine;

public struct HighlightsArray : NetworkMessage
{
    public Highlight[] highlights;
}
