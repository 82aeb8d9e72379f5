/*
 * Connects Steam matchmaking to a Mirror NetworkManager. Hosting creates a public Steam lobby and
 * starts a Mirror host. Entering a lobby as a client starts a Mirror client whose address is the
 * host's Steam ID, read from lobby data. All lobby searches arrive in OnGetLobbyList, which picks
 * its branch from the flags inLobby, isJoining and joinButtonClicked, so the right flag must be
 * set before each request. Lobby data keys carry visibility, a six-character join code, access,
 * game state and player count.
 */
using UnityEngine;
using Mirror;
using Steamworks;
using System.Collections.Generic;
using System.Collections;

public class SteamLobby : MonoBehaviour
{
    public static SteamLobby instance;

    /// <summary>
    /// Taken in Start from a CustomNetworkManager on the same object; it stays null when Steam is
    /// not initialized.
    /// </summary>
    private NetworkManager _steamNetworkManager;
    private NetworkManager _kcpNetworkManager;

    //Callbacks
    protected Callback<LobbyCreated_t> lobbyCreated;
    protected Callback<GameLobbyJoinRequested_t> gameLobbyJoinRequested;
    protected Callback<LobbyEnter_t> lobbyEntered;
    protected Callback<LobbyKicked_t> lobbyKicked;
    protected Callback<LobbyMatchList_t> lobbyList;
    protected Callback<LobbyDataUpdate_t> lobbyDataUpdated;

    /// <summary>
    /// Lobby IDs from the latest search, cleared before each new request.
    /// </summary>
    private List<CSteamID> lobbyIDs = new List<CSteamID>();

    /// <summary>
    /// Lobby data key that holds the host's Steam ID, which clients use as the network address.
    /// </summary>
    private const string HostAddressKey = "HostAdress";
    [ReadOnly]
    public CSteamID connectedLobbyId;
    /// <summary>
    /// Join code entered by the player; JoinLobby accepts a lobby with access "0" only when its ID
    /// data equals this.
    /// </summary>
    private string requestedLobbyID;

    [SerializeField, ReadOnly]
    private bool inLobby;
    [SerializeField, ReadOnly]
    private bool isJoining;
    [SerializeField, ReadOnly]
    private bool joinButtonClicked;
    public bool JoinButtonClicked => joinButtonClicked;

    public bool IsJoining => isJoining;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Without Steam, no callbacks are registered and the network manager field is left unset.
        if (!SteamManager.Initialized) { return; }
        _steamNetworkManager = GetComponent<CustomNetworkManager>();

        lobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
        gameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);
        lobbyEntered = Callback<LobbyEnter_t>.Create(OnLobbyEntered);
        lobbyKicked = Callback<LobbyKicked_t>.Create(OnLobbyKicked);
        lobbyList = Callback<LobbyMatchList_t>.Create(OnGetLobbyList);
        lobbyDataUpdated = Callback<LobbyDataUpdate_t>.Create(OnGetLobbyData);
    }

    /// <summary>
    /// Searches worldwide for lobbies marked showLobby "1". Steam applies list filters only to the
    /// next RequestLobbyList, so they are added right before it.
    /// </summary>
    private void GetLobbiesList()
    {
        if (lobbyIDs.Count > 0)
        {
            lobbyIDs.Clear();
        }

        SteamMatchmaking.AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter.k_ELobbyDistanceFilterWorldwide);
        SteamMatchmaking.AddRequestLobbyListStringFilter("showLobby", "1", ELobbyComparison.k_ELobbyComparisonEqual);
        SteamMatchmaking.RequestLobbyList();
    }

    /// <summary>
    /// Runs the same visible-lobby search, capped at maxResult results; JoiningFailed uses 200 to
    /// refresh the browsing list.
    /// </summary>
    public void GetLobbiesList(int maxResult)
    {
        if (lobbyIDs.Count > 0)
        {
            lobbyIDs.Clear();
        }

        SteamMatchmaking.AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter.k_ELobbyDistanceFilterWorldwide);
        SteamMatchmaking.AddRequestLobbyListStringFilter("showLobby", "1", ELobbyComparison.k_ELobbyComparisonEqual);
        SteamMatchmaking.AddRequestLobbyListResultCountFilter(maxResult);
        SteamMatchmaking.RequestLobbyList();
    }

    /// <summary>
    /// Narrows the search to the lobby whose lobbyID data equals this Steam ID, for a join from the
    /// list button.
    /// </summary>
    private void GetLobbiesList(CSteamID lobbyID)
    {
        if (lobbyIDs.Count > 0)
        {
            lobbyIDs.Clear();
        }

        SteamMatchmaking.AddRequestLobbyListStringFilter("lobbyID", lobbyID.ToString(), ELobbyComparison.k_ELobbyComparisonEqual);
        SteamMatchmaking.AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter.k_ELobbyDistanceFilterWorldwide);
        SteamMatchmaking.AddRequestLobbyListStringFilter("showLobby", "1", ELobbyComparison.k_ELobbyComparisonEqual);
        SteamMatchmaking.RequestLobbyList();
    }

    /// <summary>
    /// isJoining is set before the request so that OnGetLobbyList treats the result as a join
    /// attempt by code.
    /// </summary>
    public void JoinWithID(string requestedId)
    {
        isJoining = true;
        requestedLobbyID = requestedId;
        GetLobbiesList("ID", requestedId);
    }

    public void GetLobbiesList(string key, string value)
    {
        if (lobbyIDs.Count > 0)
        {
            lobbyIDs.Clear();
        }

        SteamMatchmaking.AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter.k_ELobbyDistanceFilterWorldwide);
        SteamMatchmaking.AddRequestLobbyListStringFilter("showLobby", "1", ELobbyComparison.k_ELobbyComparisonEqual);
        SteamMatchmaking.AddRequestLobbyListStringFilter(key, value, ELobbyComparison.k_ELobbyComparisonEqual);
        SteamMatchmaking.RequestLobbyList();
    }

    /// <summary>
    /// The branches are checked in order. A host already in a lobby uses the result to pick a
    /// unique code. A code join or button join takes the first match. Only when neither applies is
    /// the browsing list rebuilt.
    /// </summary>
    private void OnGetLobbyList(LobbyMatchList_t result)
    {
        if (inLobby) // In lobby
        {
            for (int i = 0; i < result.m_nLobbiesMatching; ++i)
                lobbyIDs.Add(SteamMatchmaking.GetLobbyByIndex(i));
            // Right after OnLobbyCreated, this collects the other visible lobbies so the new code
            // can be checked against theirs.
            SetRandomIDToLobby();
            return;
        }

        if (isJoining)
        {
            if (result.m_nLobbiesMatching <= 0)
            {
                JoiningFailed();
                return;
            }

            // Only the first match is tried.
            CSteamID lobbyId = SteamMatchmaking.GetLobbyByIndex(0);
            JoinLobby(lobbyId);
            return;
        }

        if (joinButtonClicked)
        {
            joinButtonClicked = false;
            if (result.m_nLobbiesMatching <= 0)
            {
                JoiningFailed();
                return;
            }

            CSteamID lobbyId = SteamMatchmaking.GetLobbyByIndex(0);
            JoinLobby(lobbyId);
            return;
        }

        // Removes the displayed entries before lobby data for the new result arrives.
        if (LobbyListManager.instance.listOfLobbies.Count > 0)
        {
            LobbyListManager.instance.DestroyLobbies();
        }

        for (int i = 0; i < result.m_nLobbiesMatching; ++i)
        {
            CSteamID lobbyID = SteamMatchmaking.GetLobbyByIndex(i);
            
            int playerCount = SteamMatchmaking.GetNumLobbyMembers(lobbyID);

            // Empty lobbies are left out. For each kept lobby, RequestLobbyData leads to an
            // OnGetLobbyData call that redraws the list.
            if (playerCount > 0)
            {
                lobbyIDs.Add(lobbyID);

                SteamMatchmaking.RequestLobbyData(lobbyID);
            }
        }
    }

    private void OnGetLobbyData(LobbyDataUpdate_t result)
    {
        // Runs once per data update, passing the whole lobbyIDs list along with the update that
        // triggered it.
        LobbyListManager.instance.DisplayLobbies(lobbyIDs, result);
    }

    public void SetLobbyPlayerCount(int currentPlayerCount)
    {
        SteamMatchmaking.SetLobbyData(connectedLobbyId, "playerCount", currentPlayerCount.ToString());
    }

    /// <summary>
    /// Checked on lobbyCreated because all six callbacks stay null when Start returned early.
    /// </summary>
    private void OnDisable()
    {
        if (lobbyCreated != null)
        {
            lobbyCreated.Unregister();
            gameLobbyJoinRequested.Unregister();
            lobbyEntered.Unregister();
            lobbyKicked.Unregister();
            lobbyList.Dispose();
            lobbyDataUpdated.Dispose();
        }
    }

    public void HostLobby()
    {
        // The result arrives in OnLobbyCreated. The member limit starts at the network manager's
        // maxConnections and is then set to 9 there.
        SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, _steamNetworkManager.maxConnections);
    }

    public void SetLobbyAccess(string lobbyAccess)
    {
        if (connectedLobbyId.ToString() != string.Empty)
            SteamMatchmaking.SetLobbyData(connectedLobbyId, "access", lobbyAccess);
    }

    internal void SetGameStatus(string inGame)
    {
        if (connectedLobbyId.ToString() != string.Empty)
        {
            SteamMatchmaking.SetLobbyData(connectedLobbyId, "inGame", inGame);
            // Steam joining stays open only while inGame is "0", so any other value closes the
            // lobby.
            SteamMatchmaking.SetLobbyJoinable(connectedLobbyId, inGame == "0");
        }
    }

    public string GetLobbyAccess()
    {
        if (connectedLobbyId.ToString() != string.Empty)
            return SteamMatchmaking.GetLobbyData(connectedLobbyId, "access");

        return string.Empty;
    }

    private void OnLobbyCreated(LobbyCreated_t callback)
    {
        // If creation fails, nothing happens: no host starts and inLobby stays false.
        if (callback.m_eResult != EResult.k_EResultOK) { return; }

        // Setting inLobby here sends the GetLobbiesList result below to SetRandomIDToLobby rather
        // than to the browsing list.
        _steamNetworkManager.StartHost();
        inLobby = true;
        CSteamID lobbyId = new CSteamID(callback.m_ulSteamIDLobby);
        connectedLobbyId = lobbyId;
        // This matches the player-count limit of 9 that JoinLobby checks.
        SteamMatchmaking.SetLobbyMemberLimit(lobbyId, 9);


        // lobbyID lets a list-button join find this lobby by its Steam ID, and showLobby "1" makes
        // it appear in searches. access "0" and inGame "0" are written as the starting state.
        SteamMatchmaking.SetLobbyData(lobbyId, "lobbyID", lobbyId.ToString());
        SteamMatchmaking.SetLobbyData(lobbyId, HostAddressKey, SteamUser.GetSteamID().ToString());
        SteamMatchmaking.SetLobbyData(lobbyId, "showLobby", "1");
        SteamMatchmaking.SetLobbyData(lobbyId, "name", SteamFriends.GetPersonaName() != null ? SteamFriends.GetPersonaName() : "");
        SteamMatchmaking.SetLobbyData(lobbyId, "playerCount", "1");
        SteamMatchmaking.SetLobbyData(connectedLobbyId, "access", "0");
        SteamMatchmaking.SetLobbyData(connectedLobbyId, "inGame", "0");

        // Lists the other visible lobbies so OnGetLobbyList can give this lobby a join code none
        // of them uses.
        GetLobbiesList();
    }

    private void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t callback)
    {
        // Invites accepted through Steam join directly, without the checks in JoinLobby.
        SteamMatchmaking.JoinLobby(callback.m_steamIDLobby);
    }

    private void OnLobbyEntered(LobbyEnter_t callback)
    {
        CSteamID lobbyId = new CSteamID(callback.m_ulSteamIDLobby);
        connectedLobbyId = lobbyId;

        // The host gets this callback for its own lobby and is already running the server, so it
        // stops here.
        if (NetworkServer.active) { return; }

        // A lobby that is already in a game is left at once instead of starting a client.
        if (SteamMatchmaking.GetLobbyData(lobbyId, "inGame") == "1")
        {

            SteamMatchmaking.LeaveLobby(lobbyId);
            return;
        }

        string hostAddress = SteamMatchmaking.GetLobbyData(lobbyId, HostAddressKey);

        // The host's Steam ID string becomes the Mirror network address.
        _steamNetworkManager.networkAddress = hostAddress;
        _steamNetworkManager.StartClient();
    }

    private void OnLobbyKicked(LobbyKicked_t callback)
    {
        // The address is cleared first, and the client is stopped only if Mirror is running.
        _steamNetworkManager.networkAddress = null;

        if (_steamNetworkManager.isNetworkActive)
            _steamNetworkManager.StopClient();
    }

    public string GetLobbyCustomID()
    {
        return SteamMatchmaking.GetLobbyData(connectedLobbyId, "ID");
    }

    /// <summary>
    /// Checks, in order, that the lobby reports a player count, has fewer than 9 players and is not
    /// in a game. A lobby with access "0" must carry the requested code; any other lobby needs some
    /// code. Example: playerCount "9" fails, while "4" with access "0", ID "AB12CD" and a requested
    /// code of "AB12CD" joins. Any failed check calls JoiningFailed.
    /// </summary>
    public void JoinLobby(CSteamID lobbyId)
    {
        LobbyListManager.instance.DisableJoin();

        string playerCountData = SteamMatchmaking.GetLobbyData(lobbyId, "playerCount");
        if (playerCountData == string.Empty)
        {
            JoiningFailed();
            return;
        }

        if (int.Parse(playerCountData) >= 9)
        {
            JoiningFailed();
            return;
        }

        if (SteamMatchmaking.GetLobbyData(lobbyId, "inGame") == "1")
        {
            JoiningFailed();
            return;
        }

        if (SteamMatchmaking.GetLobbyData(lobbyId, "access") == "0")
        {
            if (SteamMatchmaking.GetLobbyData(lobbyId, "ID") != requestedLobbyID)
            {
                JoiningFailed();
                return;
            }
            // JoiningCo starts before the join request, so isJoining is true while it is pending.
            StartCoroutine(JoiningCo());
            SteamMatchmaking.JoinLobby(lobbyId);
            return;
        }

        if (SteamMatchmaking.GetLobbyData(lobbyId, "ID") == string.Empty)
        {
            JoiningFailed();
            return;
        }

        StartCoroutine(JoiningCo());
        SteamMatchmaking.JoinLobby(lobbyId);
    }

    /// <summary>
    /// Keeps isJoining true for five seconds and then clears it, whether or not the join has
    /// finished.
    /// </summary>
    private IEnumerator JoiningCo()
    {
        isJoining = true;

        yield return new WaitForSeconds(5);

        isJoining = false;
    }

    /// <summary>
    /// Builds six characters, each from 36 equally likely values. 0–25 become A–Z through ASCII
    /// offset 65, and 26–35 become the digits 0–9. Example: rand 2 gives "C" and rand 30 gives "4".
    /// </summary>
    private string GetRandomLobbyID()
    {
        string result = string.Empty;
        for (int i = 0; i < 6; i++)
        {
            int rand = UnityEngine.Random.Range(0, 36);
            if (rand < 26)
            {
                result += ((char)(rand + 65)).ToString();
            }
            else
            {
                result += (rand - 26).ToString();
            }
        }

        return result;
    }

    /// <summary>
    /// Draws again, by recursion, until the code differs from the ID data of every lobby in
    /// lobbyIDs.
    /// </summary>
    private string CreateRandomLobbyID()
    {
        string randomId = GetRandomLobbyID();
        for (int i = 0; i < lobbyIDs.Count; ++i)
        {
            if (randomId == SteamMatchmaking.GetLobbyData(lobbyIDs[i], "ID"))
            {
                return CreateRandomLobbyID();
            }
        }


        return randomId;
    }

    private void SetRandomIDToLobby() // Server
    {
        string customID = CreateRandomLobbyID();
        SteamMatchmaking.SetLobbyData(connectedLobbyId, "ID", customID);
    }

    /// <summary>
    /// inLobby must be cleared first, because KillLobby returns early while it is true.
    /// </summary>
    public void LeaveLobby(bool isOwner)
    {
        inLobby = false;

        if (isOwner)
        {
            KillLobby();
        }
        else
        {
            SteamMatchmaking.LeaveLobby(connectedLobbyId);
            connectedLobbyId = CSteamID.Nil;
        }
    }

    /// <summary>
    /// Hides the lobby from searches before leaving it, then resets connectedLobbyId to Nil.
    /// </summary>
    private void KillLobby()
    {
        if (inLobby) { return; }

        inLobby = false;
        ShowLobbyInList(false);
        SteamMatchmaking.LeaveLobby(connectedLobbyId);
        connectedLobbyId = CSteamID.Nil;
    }

    public void ShowLobbyInList(bool show)
    {
        string showResult = show ? "1" : "0";
        SteamMatchmaking.SetLobbyData(connectedLobbyId, "showLobby", showResult);
    }

    /// <summary>
    /// Clears both join flags so the following search is handled as normal browsing, which
    /// refreshes the list.
    /// </summary>
    private void JoiningFailed()
    {
        isJoining = false;
        joinButtonClicked = false;
        GetLobbiesList(200);
    }

    internal void JoinWithButton(CSteamID lobbyID)
    {
        // Further clicks are ignored until OnGetLobbyList clears the flag for the pending search.
        if(joinButtonClicked) return;

        joinButtonClicked = true;
        GetLobbiesList(lobbyID);
    }
}
