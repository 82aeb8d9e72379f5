/*
 * Fills one row of the lobby list from the Steam lobby data keys "playerCount", "name" and
 * "access". Every second row gets the secondary background. The host name is written into the
 * row's localized label, and a lock icon or join button is shown from the access value. JoinLobby
 * plays the confirm sound and asks SteamLobby to join the stored lobby ID.
 */
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.UI;

public class LobbyDataEntry : MonoBehaviour
{
    public CSteamID lobbyID;

    [Header("Name")]
    string lobbyName;
    public TMP_Text lobbyNameText;

    [Header("BackGround")]
    public Image bgImage;
    public Sprite bgSpriteSecondary;

    [Header("LobbyCount")]
    int playerLobbyCount;
    public TMP_Text playerLobbyCountText;

    [Header("LockState")]
    public Image lockImg;
    public Button joinButton;

    LocalizeStringEvent localizeString;

    public void SetLobbyData(CSteamID lobbyID, int index)
    {
        this.lobbyID = lobbyID;

        string playerCountData = SteamMatchmaking.GetLobbyData(lobbyID, "playerCount");
        // An empty string means the key is missing, so the count stays at its previous value (0 on
        // a fresh row); int.Parse throws on text that isn't a number.
        if (playerCountData != string.Empty)
        {
            playerLobbyCount = int.Parse(playerCountData);
        }
        // The maximum of 9 players is fixed in the label text.
        playerLobbyCountText.text = playerLobbyCount.ToString() + "/9";

        // Example: index 1 gives (1 + 1) % 2 == 0 and uses the secondary sprite, while index 0
        // keeps the prefab's sprite, so the rows alternate.
        if ((index + 1) % 2 == 0)
            bgImage.sprite = bgSpriteSecondary;

        localizeString = GetComponentInChildren<LocalizeStringEvent>();
        // Uses the first LocalizeStringEvent among the children; its reference must define a
        // "hostName" StringVariable for the name to appear.
        var variable = localizeString.StringReference["hostName"] as StringVariable;
        variable.Value = SteamMatchmaking.GetLobbyData(lobbyID, "name").Truncate(11);

        string lobbyAccess = SteamMatchmaking.GetLobbyData(lobbyID, "access");
        if (lobbyAccess != string.Empty)
        {
            // An access value containing "0" shows the lock and hides Join, and any other
            // non-empty value does the reverse. An empty value leaves both as they were.
            if (lobbyAccess.Contains("0"))
            {
                lockImg.color = new Color(255, 255, 255, 1);
                joinButton.gameObject.SetActive(false);
            }
            else
            {
                lockImg.color = new Color(255, 255, 255, 0);
                joinButton.gameObject.SetActive(true);
            }
        }
    }

    public void JoinLobby()
    {
        AudioManager.instance.PlayButtonConfirm();
        SteamLobby.instance.JoinWithButton(lobbyID);
    }
}
