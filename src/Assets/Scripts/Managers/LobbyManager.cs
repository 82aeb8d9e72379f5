/*
 * Runs the server side of a courtroom lobby: it tracks each client connection's role, ready flag
 * and seat (slot) index, then loads a map and spawns a GameManager once every client reports
 * ready. JoinLobby, AssignRole, AssignRandomRole and RemovePlayer all edit the three dictionaries
 * and the synced lobbySlots list together, so a connection's role, seat and occupied slot stay in
 * step. SyncVar hooks forward counts, readiness and map choice to LobbyUI.instance on clients.
 * StartGame, the client-ready callbacks counted by SetReadyClientCount, and then EndGame or
 * RestartGame form the match cycle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

public class LobbyManager : NetworkBehaviour
{
    /// <summary>
    /// Role per connected client; its keys are the roster that StartGameCo hands to the
    /// GameManager.
    /// </summary>
    private readonly Dictionary<NetworkConnectionToClient, ERole> conns = new Dictionary<NetworkConnectionToClient, ERole>();
    private readonly Dictionary<NetworkConnectionToClient, bool> readyToPlay = new Dictionary<NetworkConnectionToClient, bool>();
    /// <summary>
    /// Seat index last assigned to each connection, used by RemovePlayer to free that connection's
    /// slot.
    /// </summary>
    private readonly Dictionary<NetworkConnectionToClient, int> connsEmplacement = new Dictionary<NetworkConnectionToClient, int>();

    /// <summary>
    /// Set in Awake, so the most recently awakened LobbyManager wins.
    /// </summary>
    public static LobbyManager instance;

    #region Player_Part
    [Header("Players")]
    [SerializeField]
    [SyncVar]
    private int maxPlayerCount = 9;
    [SyncVar(hook = nameof(UpdatedPlayerCount))] [SerializeField]
    [ReadOnly] private int _currentPlayerCount;
    /// <summary>
    /// Occupied seat indices, synced to clients; AddSlot skips indices whose role is UNDEFINED, so
    /// those are never recorded here.
    /// </summary>
    [ReadOnly] public readonly SyncList<int> lobbySlots = new SyncList<int>();
    [SyncVar(hook = nameof(UpdatedReadyCount))] [SerializeField]
    [ReadOnly] private int readyCount;

    public int MaxPlayerCount => maxPlayerCount;
    public int CurrentPlayerCount => _currentPlayerCount;
    public int ReadyCount => readyCount;

    private void Awake()
    {
        instance = this;
    }

    public override void OnStartServer ()
    {
	    base.OnStartServer();

        lobbyState = ELobbyState.Lobby;
        // Random.Range with ints excludes the upper bound, so punchLineIndex is 0–9 and both music
        // parameters are 0 or 1.
        punchLineIndex = Random.Range(0, 10);
        startTrialParam = Random.Range(0, 2);
        middleTrialParam = Random.Range(0, 2);
    }

    public bool JoinLobby(NetworkConnectionToClient conn, out int emplacementIndex, out ERole role)
    {
        // Dictionary.Add throws if the same connection joins twice, so a connection must be
        // removed before it can rejoin.
        if (_currentPlayerCount < maxPlayerCount)
        {
            readyToPlay.Add(conn, false);
            // Readiness is recomputed immediately because the newcomer starts not ready and can
            // turn a full-ready lobby back to false.
            areAllPlayersReady = CheckAllPlayerReady(out var rCount);
            readyCount = rCount;
            lobbyState = ELobbyState.Lobby;
            conns.Add(conn, ERole.UNDEFINED);
            _currentPlayerCount = conns.Count;
            
            // SelectSlot seats the player in the lowest free index; if none of 0–9 is free, the
            // connection is dropped below.
            if(SelectSlot(conn, out emplacementIndex, out role))
                return true;
        }

        emplacementIndex = 0;
        role = ERole.UNDEFINED;
        conn.Disconnect();
        return false;
    }

    public bool PlayerReady(NetworkConnectionToClient conn, bool ready)
    {
        // The indexer also adds an entry if the connection was unknown.
        readyToPlay[conn] = ready;

        areAllPlayersReady = CheckAllPlayerReady(out var readyCount);
        this.readyCount = readyCount;
        return true;
    }

    [SyncVar(hook = nameof(UpdatedAreAllPlayersReadyStatus))] 
    private bool areAllPlayersReady = false;
    
    private void UpdatedAreAllPlayersReadyStatus(bool old, bool newValue)
    {
        LobbyUI.instance.UpdatedAllReadyStatus(newValue);
    }


    private bool CheckAllPlayerReady(out int readyCount)
    {
        readyCount = readyToPlay.Values.Count(x => x);
        // All() is true on an empty collection, so the extra CheckMainRole test keeps an empty or
        // partial lobby from counting as ready.
        return readyToPlay.Values.All(v => v) && CheckMainRole();
    }

    /// <summary>
    /// True only when at least one connection holds each of prosecutor, defense and judge.
    /// </summary>
    private bool CheckMainRole()
    {
        return conns.Values.Contains(ERole.PROSECUTOR)
            && conns.Values.Contains(ERole.DEFENSE)
            && conns.Values.Contains(ERole.JUDGE);
    }

    #endregion

    #region RoomManager_Part

    [Header("Game")]
    [SerializeField]
    private GameObject gameManagerPrefab;
    [SerializeField]
    [ReadOnly]
    [SyncVar]
    private int readyClientCount;

    [Header("Music")]
    [SyncVar]
    [ReadOnly]
    public int startTrialParam;

    [SyncVar]
    [ReadOnly]
    public int middleTrialParam;

    [Header("PunchLine")]
    [SyncVar]
    [ReadOnly]
    public int punchLineIndex;

    [Header("Map")]
    [SerializeField]
    [ReadOnly]
    private string currentLoadedScene;

    [SerializeField]
    [ReadOnly]
    [SyncVar(hook = nameof(UpdatedMapType))]
    private EMAP_TYPE MAP_TYPE;

    public void StartGame(GameParams gameParams)
    {
        // A map type not in the switch leaves the scene name empty.
        var scene = string.Empty;

        switch (gameParams.MAP_TYPE)
        {
            case EMAP_TYPE.BASE_MAP:
                scene = "[MAP] Base Court";
                break;
            case EMAP_TYPE.MEDIEVAL_MAP:
                scene = "[MAP] Medieval Court";
                break;
            case EMAP_TYPE.SPACE_MAP:
                scene = "[MAP] Sci-fi Court";
                break;
        }

        // StartGameCo waits on this flag, so it must be set before the coroutine starts; other
        // code must clear it for the game to spawn.
        NetworkServer.isLoadingScene = true;
        LoadMap(scene);
        StartCoroutine(StartGameCo(gameParams));
    }

    public void SetReadyClientCount()
    {
        // Each client that has finished loading calls this once; StartGameCo compares the total
        // with the player count.
        readyClientCount++;
    }

    IEnumerator StartGameCo(GameParams gameParams)
    {
        // Polls once per frame, e.g. with 4 players it keeps waiting at 3 ready clients even if
        // loading has finished.
        while (readyClientCount < _currentPlayerCount || NetworkServer.isLoadingScene)
        {
            yield return null;
        }

        // Reset so the next StartGame waits for fresh confirmations.
        readyClientCount = 0;

        var gm = Instantiate(gameManagerPrefab);
        NetworkServer.Spawn(gm);
        _gameManager = gm.GetComponent<GameManager>();
        // The GameManager receives the live role dictionary.
        _gameManager.InitGameManager(conns, gameParams);

        lobbyState = ELobbyState.InMatch;
    }

    public void RestartGame()
    {
        // Unloads the map and clears currentLoadedScene, so the next StartGame can load the same
        // map again.
        ReloadCurrentScene();

        lobbyState = ELobbyState.Lobby;
        lobbySlots.Clear();
        _jurorCount = 0;
        readyClientCount = 0;


        // Iterates a copy of the keys because AssignRole writes into conns inside the loop.
        var keys = new List<NetworkConnectionToClient>();

        foreach (var key in conns.Keys)
        {
            keys.Add(key);
        }

        for (int i = 0; i < readyToPlay.Count; i++)
        {
            var readyPlayer = readyToPlay.ElementAt(i);
            readyToPlay[readyPlayer.Key] = false;
        }

        keys.ForEach(x =>
        {
            // The null check after ?. covers a null connection; it does not guard a connection
            // whose identity is null.
            var player = x?.identity.GetComponent<Player>();
            
            if(player == null)
                return;

            // lobbySlots was just cleared, so seat 0 is free and, with -1 as previous index, the
            // call succeeds for every player in conns.
            if (AssignRole(x, ERole.UNDEFINED, -1, 0))
            {
                player.playerUiGo.GetComponent<PlayerLobbyUI>().SelectRole(ERole.UNDEFINED, 0);
                player.emplacementIndex = 0;
                player.playerRole = ERole.UNDEFINED;
            }

            if (player.PlayerStun != null)
                player.PlayerStun.CancelActiveStuns();

            RpcRestartGame(player);
        });
    }

    [ClientRpc]
    private void RpcRestartGame(Player player)
    {
        Debug.Log("Restarting game for player " + player);
        player.ResetAll();
    }

    [SyncVar(hook = nameof(UpdatedLobbyState))]
    [SerializeField]
    [Header("Lobby")]
    [ReadOnly]
    private ELobbyState lobbyState;

    private GameManager _gameManager;

    private void UpdatedLobbyState(ELobbyState old, ELobbyState newValue)
    {
        
    }

    [SyncVar(hook = "UpdatedJurorCount")]
    private int _jurorCount;

    public bool EndGame(bool confirm, out float gameDuration)
    {
        // Sized before the proof check, so it is allocated even when the call returns early.
        GameStats[] stats = new GameStats[_gameManager.stats.Count];
        // With fewer than 5 proofs used, the first call returns false and zero duration; the
        // caller must call again with confirm true to end anyway.
        if (_gameManager.UsedProofCount < 5 && confirm == false)
        {
            gameDuration = 0;
            return false;
        }


        _gameManager.SetStats();
        var gameEvents = _gameManager.SelectHighlight();
        
        gameDuration = _gameManager.GameDuration;
        for (int i = 0; i < _gameManager.stats.Count; i++)
        {
            stats[i] = _gameManager.stats.ElementAt(i);
        }
        // Send game stats to all clients
        NetworkServer.SendToReady(new GameStatsArray { gameStats = stats });
        NetworkServer.SendToReady(new HighlightsArray { highlights = gameEvents.ToArray() });
        

        // GameManager.EndGame runs before its object is destroyed on the server and clients.
        _gameManager.EndGame();

        if (_gameManager)
        {
            NetworkServer.Destroy(_gameManager.gameObject);
        }

        
        return true;
    }

    public void RemovePlayer (NetworkConnectionToClient conn)
    {
        readyToPlay.Remove(conn);
        conns.Remove(conn);
        _currentPlayerCount = conns.Count;
        // Removing a not-ready player can make the rest of the lobby count as ready.
        areAllPlayersReady = CheckAllPlayerReady(out var readyCount);
        this.readyCount = readyCount;
        
        if(!connsEmplacement.ContainsKey(conn))
            return;
        
        // A seat whose role is UNDEFINED was never added to lobbySlots, so there is nothing to
        // free.
        if (lobbySlots.Contains(connsEmplacement[conn]))
            RemoveSlot(connsEmplacement[conn]);
        
        connsEmplacement.Remove(conn);
    }

    private void UpdatedReadyCount(int oldValue, int newValue)
    {
        LobbyUI.instance.PlayerReadyUpdated(newValue);
    }

    private void UpdatedPlayerCount(int oldValue, int newValue)
    {
        LobbyUI.instance.UpdatePlayerCount(newValue);
    }

    private void UpdatedJurorCount(int oldValue, int newValue)
    {
        LobbyUI.instance.UpdateJurorCount(newValue);
    }
    #endregion


    public bool SelectSlot(NetworkConnectionToClient conn, out int emplacementIndex, out ERole role)
    {
        // The first free index wins, so seats fill in ascending order; AssignRole's result is
        // ignored and true is returned whenever an index is free.
        for (int i = 0; i < 10; i++)
        {
            if (!lobbySlots.Contains(i))
            {
                ERole newRole = GetRoleWithLobbyIndex(i);
                role = newRole;
                AssignRole(conn, newRole, -1, i);
                emplacementIndex = i;
                return true;
            }
        }

        emplacementIndex = 0;
        role = ERole.UNDEFINED;
        return false;
    }

    public bool AssignRole(NetworkConnectionToClient conn, ERole role, int prevEmplacementIndex, int newEmplacementIndex)
    {
        if (conns.ContainsKey(conn))
        {
            // A taken seat rejects the move; the new slot is added before the previous one is
            // released, and -1 as previous index releases nothing.
            if (!lobbySlots.Contains(newEmplacementIndex))
            {
                AddSlot(newEmplacementIndex);

            
                if (lobbySlots.Contains(prevEmplacementIndex))
                    RemoveSlot(prevEmplacementIndex);
            
                connsEmplacement[conn] = newEmplacementIndex;
                conns[conn] = role;
                return true;
            }
            return false;
        }
        return false;
    }

    public bool AssignRandomRole(NetworkConnectionToClient conn, int emplacementIndex, out ERole role, out int newEmplacement)
    {
        role = ERole.UNDEFINED;
        newEmplacement = -1;
        // Caps random picks at 8 occupied seats, which leaves at least one of indices 1–9 free for
        // GetRandomIndex.
        if (lobbySlots.Count >= 8)
        {
            return false;
        }
        if (conns.ContainsKey(conn))
        {
            // The current seat is still occupied at this point, so the random pick never returns
            // it.
            var newIndex = GetRandomIndex();
            newEmplacement = newIndex;
            role = GetRoleWithLobbyIndex(newIndex);
            AddSlot(newIndex);
            
            if (lobbySlots.Contains(emplacementIndex))
                RemoveSlot(emplacementIndex);
            
            connsEmplacement[conn] = newIndex;
            conns[conn] = role;
            return true;
        }

        return false;
    }

    private int GetRandomIndex()
    {
        // Index 0 is never drawn; draws repeat recursively until an unoccupied index in 1–9 comes
        // up.
        var index = Random.Range(1, 10);
        if (lobbySlots.Contains(index))
        {
            return GetRandomIndex();
        }

        return index;
    }

    private void AddSlot(int index)
    {
        var role = GetRoleWithLobbyIndex(index);
        if (role == ERole.UNDEFINED)
            return;
        
        // The juror count changes only when the slot is actually recorded.
        ManageRoleCount(role, true);
        lobbySlots.Add(index);
    }

    private void RemoveSlot(int index)
    {
        var role = GetRoleWithLobbyIndex(index);
        if (role == ERole.UNDEFINED)
            return;
        
        ManageRoleCount(role, false);
        lobbySlots.Remove(index);
    }

    private void ManageRoleCount(ERole role, bool add)
    {
        // Only juror seats change the synced juror count; other roles pass through.
        if (role == ERole.JURORS)
            _jurorCount = _jurorCount + (add ? 1 : -1);
    }

    public ERole GetRoleWithLobbyIndex(int index)
    {
        // Indices 7, 8 and 9 all map to jurors, so several players can share that role, e.g. index
        // 8 gives JURORS while index 2 gives (ERole)2.
        if (index >= 7)
        {
            return ERole.JURORS;
        }

        return (ERole)index;
    }

    public void SetPlayerToBeKicked(NetworkConnectionToClient networkConnectionToClient)
    {
        // Only marks the player; this method does not disconnect the connection.
        networkConnectionToClient.identity.GetComponent<Player>().IsKicked = true;
    }


    public bool LoadMap(string sceneName)
    {
        // Returns false without sending when the scene is already the loaded one.
        if (sceneName == currentLoadedScene)
            return false;

        NetworkServer.SendToAll(new SceneMessage
        {
            sceneName = sceneName,
            sceneOperation = SceneOperation.LoadAdditive,
            customHandling = true
        });

        currentLoadedScene = sceneName;
        return true;
    }

    public bool ReloadCurrentScene()
    {
        if (!string.IsNullOrEmpty(currentLoadedScene))
        {
            NetworkServer.SendToAll(new SceneMessage
            {
                sceneName = currentLoadedScene,
                sceneOperation = SceneOperation.UnloadAdditive,
                customHandling = true
            });

            currentLoadedScene = string.Empty;
        }
        // Returns true even when nothing was loaded and no message was sent.
        return true;
    }

    public void SelectMap(EMAP_TYPE mapType)
    {
        // Setting the SyncVar runs UpdatedMapType on clients, which shows the choice in LobbyUI.
        MAP_TYPE = mapType;
    }

    private void UpdatedMapType(EMAP_TYPE oldValue, EMAP_TYPE newValue)
    {
        LobbyUI.instance.MapSelected(newValue);
    }
}
