/*
 * Manages a UI list of Steam lobby entries. GetListOfLobbies asks SteamLobby for up to 200
 * lobbies, and DisplayLobbies adds one prefab entry for the lobby whose ID matches a data-update
 * result. Every entry is tracked in listOfLobbies, so DestroyLobbies can remove them all and
 * DisableJoin can lock their join buttons.
 */
using System.Collections.Generic;
using Mirror;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LobbyListManager : MonoBehaviour
{
    public static LobbyListManager instance;

    public GameObject lobbyDataItemPrefab;
    public GameObject lobbyListContent;
    public TMP_InputField inputField;
    public List<GameObject> listOfLobbies = new List<GameObject>();

    void Awake()
    {
        // Only the first instance becomes the static reference; later ones are not destroyed.
        if(instance == null) { instance = this; }
    }

    public void DestroyLobbies()
    {
        foreach (GameObject lobby in listOfLobbies) { Destroy(lobby); }

        listOfLobbies.Clear();
    }

    public void GetListOfLobbies() { SteamLobby.instance.GetLobbiesList(200); }

    public void JoinWithID()
    {
        // Spaces are stripped, so "AB C123" becomes the six-character code "ABC123"; any other
        // length plays the cancel sound and leaves the field untouched.
        string code = inputField.text.Replace(" ", "");
        if(code.Length < 6 || code.Length > 6 || code == string.Empty)
        {
            AudioManager.instance.PlayButtonCancel();
            return;
        }
        SteamLobby.instance.JoinWithID(code);
        inputField.text = string.Empty;
    }

    public void DisplayLobbies(List<CSteamID> lobbyIDs, LobbyDataUpdate_t result)
    {
        // No entries are added while a join is in progress.
        if (SteamLobby.instance.IsJoining)
            return;
        if(lobbyListContent == null) { return; }

        for(int i = 0; i < lobbyIDs.Count; i ++)
        {
            if(lobbyIDs[i].m_SteamID == result.m_ulSteamIDLobby)
            {
                GameObject newEntry = Instantiate(lobbyDataItemPrefab, lobbyListContent.transform, true);

                // The index passed is the lobby's position in lobbyIDs, not in listOfLobbies.
                newEntry.GetComponent<LobbyDataEntry>().SetLobbyData(lobbyIDs[i], i);

                listOfLobbies.Add(newEntry);
            }
        }
    }

    public void DisableJoin()
    {
        foreach (GameObject item in listOfLobbies) { item.GetComponent<LobbyDataEntry>().joinButton.interactable = false; }
    }
}
