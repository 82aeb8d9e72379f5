/*
 * Sends a stun request from a client. It counts loaded stuns locally and records each emplacement
 * index it stuns. It then sends a Command so the server can pass the request, along with the local
 * player's role as stunner, to GameManager.GiveBlame.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class Stunner : NetworkBehaviour
{
    /// <summary>
    /// Not synced, and kept per component. From the 250th loaded stun on, every further loaded stun
    /// calls the unlock.
    /// </summary>
    int loadedStunCount;
    int jurorsStunnedCount;

    [HideInInspector]public List<int> roleStunned = new List<int>();

    public void StunPlayer(ERole eRole, int emplacementIndex, bool loaded, ESTUN_TYPE stunType)
    {
        loadedStunCount += (loaded) ? +1 : 0;
        if(loadedStunCount >= 250)
        {
            SteamAchievement.instance.FindAndUnlockAchievement("achievement_26");
        }

        // Each emplacement index is stored once, however many times it is stunned.
        if(!roleStunned.Contains(emplacementIndex))
            roleStunned.Add(emplacementIndex);

        CmdStunPlayer(eRole, emplacementIndex, loaded, stunType, Player.LocalPlayer.playerRole);
    }

    /// <summary>
    /// Runs on the server. The stunner role is read on the calling client before the Command is
    /// sent.
    /// </summary>
    [Command]
    private void CmdStunPlayer(ERole eRole, int emplacementIndex, bool loaded, ESTUN_TYPE stunType, ERole stunner)
    {
        GameManager.instance.GiveBlame(eRole, emplacementIndex, loaded, stunType, stunner);
    }
}
