/*
 * Lock toggle for the Steam lobby. isLocked is a Mirror SyncVar: OnEnable and ChangeLockStatus
 * change it only on the server and return early elsewhere, and ForceLockedRoom also sets it. Its
 * hook swaps the lock icon whenever the value changes, and each change is pushed to SteamLobby as
 * access "0" when locked and "1" when open.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using UnityEngine.EventSystems;

public class LockLobby : NetworkBehaviour
{
    [SerializeField] private Sprite lockedSprite, UnLockeSprite;
    [SerializeField] private Image _image;

    [SerializeField, ReadOnly, SyncVar(hook = nameof(UpdatedLockStatus))] private bool isLocked = true;

    private void OnEnable()
    {
        if (!NetworkServer.active)
            return;

        isLocked = SteamLobby.instance.GetLobbyAccess() == "0";
    }

    public void ChangeLockStatus()
    {
        if (!NetworkServer.active)
            return;
        
        // A full lobby cannot be unlocked: the press plays the cancel sound and the room stays
        // locked or becomes locked.
        if(LobbyUI.instance.IsFull())
        {
            AudioManager.instance.PlayButtonCancel();
            
            isLocked = true;
        }
        else
        {
            isLocked = !isLocked;
        }
        
        if (SteamLobby.instance)
        {
            string acess = isLocked ? "0" : "1";
            SteamLobby.instance.SetLobbyAccess(acess);
        }
    }

    /// <summary>
    /// Re-sends the current state to SteamLobby without toggling it.
    /// </summary>
    public void ResetLobbyAccess()
    {
        string access = isLocked ? "0" : "1";
        SteamLobby.instance.SetLobbyAccess(access);
    }

    public void ForceLockedRoom()
    {
        isLocked = true;
        
        if (SteamLobby.instance)
        {
            string acess = isLocked ? "0" : "1";
            SteamLobby.instance.SetLobbyAccess(acess);
        }
    }

    private void UpdatedLockStatus(bool oldValue, bool newValue)
    {
        _image.sprite = newValue ? lockedSprite : UnLockeSprite;
    }
}
