/*
 * Mirror network message carrying an array of GameStats.
 */
using Mirror;
using UnityEngine;

public struct GameStatsArray : NetworkMessage
{
    public GameStats[] gameStats;
}
