/*
 * Spawns and refills projectiles for one role and emplacement. The matching local player claims
 * authority, and on getting it fills every slot in trs. The server creates the prefab at the
 * slot's index, initialises it, spawns it with the sender as owner, and tells that client to place
 * it in the slot.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class PaperBallSpawner : NetworkBehaviour, IOwnable
{
    public ERole role;
    public int emplacementIndex;
    [SerializeField] private List<GameObject> projectilePrefab;
    /// <summary>
    /// Slot transforms are indexed the same way as projectilePrefab, so both lists need an entry
    /// for every slot used.
    /// </summary>
    [SerializeField]private List<Transform> trs;
    
    private int projectilThrownCount = 0;


    public override void OnStartClient()
    {
        base.OnStartClient();
        if (Player.LocalPlayer.playerRole == role && Player.LocalPlayer.emplacementIndex == emplacementIndex)
        {
            Player.LocalPlayer.AssignAuthority(netIdentity);    
        }
    }

    public bool CanBeOwnedBy(Player player) => player.playerRole == role && player.emplacementIndex == emplacementIndex;

    public void SpawnPaperBall(int index)
    {
        // Initial slot fills also count here, so a spawner with 3 slots starts at 3 toward the 250
        // threshold.
        projectilThrownCount++;
        if(projectilThrownCount >= 250)
        {
            SteamAchievement.instance.FindAndUnlockAchievement("achievement_01");
        }
        CmdSpawnObject(index);
    }
    
    [Command]
    void CmdSpawnObject(int index, NetworkConnectionToClient sender = null)
    {
        // Instantiate the object on the server
        GameObject objSpawned = Instantiate(projectilePrefab[index], transform);
        objSpawned.GetComponent<Projectile>().Initialize(role, emplacementIndex, index);

        // Spawn the object on the clients
        NetworkServer.Spawn(objSpawned, sender);
        // The TargetRpc runs only on the requesting client, so only that client places the object
        // in its slot.
        TargetSpawnObject(objSpawned, index);
    }

    [TargetRpc] 
    void TargetSpawnObject(GameObject objSpawned, int parentIndex)
    {
        objSpawned.GetComponent<Projectile>().SetPosition(trs[parentIndex]);
    }

    public override void OnStartAuthority()
    {
        base.OnStartAuthority();
        // Asks for one spawn per slot transform.
        for (int i = 0; i < trs.Count; i++)
        {
            SpawnPaperBall(i);
        }
    }
}
