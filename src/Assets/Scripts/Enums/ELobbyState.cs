/*
 * Lobby states in declared order, Default (0) through Ending (5).
 */
using UnityEngine;

public enum ELobbyState
{
    Default
    , Connecting
    , Lobby
    , InMatch
    , Disconnecting
    , Ending
};
