// Stands in for Mirror: NetworkManager, starting and stopping the host or client, players and network scene changes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, ServerOnly, ClientOnly, Host }
    public enum PlayerSpawnMethod { Random, RoundRobin }

    public class NetworkManager : MonoBehaviour
    {
        public bool dontDestroyOnLoad = true;
        public string offlineScene = "";
        public string onlineScene = "";
        public string networkAddress = "localhost";
        public int maxConnections = 100;
        public bool autoCreatePlayer = true;
        public GameObject playerPrefab;
        public PlayerSpawnMethod playerSpawnMethod;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        [NonSerialized] public SceneOperation clientSceneOperation;
        [NonSerialized] private bool finishStartHostPending;

        public static List<Transform> startPositions = new List<Transform>();
        public static int startPositionIndex;
        public static AsyncOperation loadingSceneAsync;

        public static NetworkManager singleton { get; private set; }
        public static string networkSceneName { get; protected set; } = "";
        [field: NonSerialized] public NetworkManagerMode mode { get; private set; }
        public bool isNetworkActive => NetworkServer.active || NetworkClient.active;
        public int numPlayers => NetworkServer.connections.Count(c => c.Value.identity != null);

        internal static void ResetStatics()
        {
            singleton = null;
            networkSceneName = "";
            loadingSceneAsync = null;
            startPositions.Clear();
            startPositionIndex = 0;
        }

        public virtual void Awake()
        {
            NetworkServer.Init();
            if (InitializeSingleton()) networkSceneName = offlineScene;
        }

        public virtual void Update() { }

        public virtual void LateUpdate()
        {
            if (loadingSceneAsync == null || !loadingSceneAsync.isDone) return;
            try
            {
                FinishLoadScene();
            }
            finally
            {
                loadingSceneAsync = null;
            }
        }

        private bool InitializeSingleton()
        {
            if (singleton == this) return true;
            if (singleton && dontDestroyOnLoad)
            {
                Debug.LogWarning("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will be destroyed.");
                Destroy(gameObject);
                return false;
            }
            singleton = this;
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
            return true;
        }

        private static bool IsActiveScene(string scene) => SceneManager.GetActiveScene().name == scene || SceneManager.GetActiveScene().path == scene;

        public void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active)
            {
                Debug.LogWarning("Server or Client already started.");
                return;
            }
            mode = NetworkManagerMode.Host;
            InitializeSingleton();
            NetworkServer.Listen(maxConnections);
            OnStartServer();
            if (!string.IsNullOrWhiteSpace(onlineScene) && !IsActiveScene(onlineScene) && onlineScene != offlineScene)
            {
                finishStartHostPending = true;
                ServerChangeScene(onlineScene);
            }
            else FinishStartHost();
        }

        private void FinishStartHost()
        {
            NetworkClient.ConnectHost();
            NetworkServer.SpawnObjects();
            OnStartHost();
            OnServerConnectInternal(NetworkServer.localConnection);
            OnStartClient();
            OnClientConnect();
        }

        public void StartClient()
        {
            if (NetworkClient.active)
            {
                Debug.LogWarning("Client already started.");
                return;
            }
            if (string.IsNullOrWhiteSpace(networkAddress))
            {
                Debug.LogError("Must set the Network Address field in the manager");
                return;
            }
            mode = NetworkManagerMode.ClientOnly;
            InitializeSingleton();
            // A client-only start stops at connecting. No connection is ever made, so
            // OnClientConnect is never reached, unlike Mirror once its transport connects.
            NetworkClient.Connect(networkAddress);
            OnStartClient();
        }

        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        public void StopClient()
        {
            if (!NetworkClient.active) return;
            bool host = NetworkServer.active;
            if (host && NetworkServer.localConnection != null) OnServerDisconnect(NetworkServer.localConnection);
            NetworkClient.Disconnecting();
            OnClientDisconnect();
            OnStopClient();
            NetworkClient.Shutdown();
            mode = host ? NetworkManagerMode.ServerOnly : NetworkManagerMode.Offline;
            if (!host && !string.IsNullOrWhiteSpace(offlineScene) && !IsActiveScene(offlineScene) && loadingSceneAsync == null) ClientChangeScene(offlineScene, SceneOperation.Normal);
            networkSceneName = "";
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            var root = transform.root.gameObject;
            if (root.scene.name == "DontDestroyOnLoad" && !string.IsNullOrWhiteSpace(offlineScene) && !IsActiveScene(offlineScene)) root.sceneData = SceneManager.activeScene;
            OnStopServer();
            NetworkServer.Shutdown();
            mode = NetworkManagerMode.Offline;
            if (!string.IsNullOrWhiteSpace(offlineScene)) ServerChangeScene(offlineScene);
            startPositionIndex = 0;
            networkSceneName = "";
        }

        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrWhiteSpace(newSceneName)) Debug.LogError("ServerChangeScene empty scene name");
            else if (NetworkServer.isLoadingScene && newSceneName == networkSceneName) Debug.LogError($"Scene change is already in progress for {newSceneName}");
            else if (!NetworkServer.active && newSceneName != offlineScene) Debug.LogError("ServerChangeScene can only be called on an active server.");
            else
            {
                NetworkServer.SetAllClientsNotReady();
                networkSceneName = newSceneName;
                OnServerChangeScene(newSceneName);
                NetworkServer.isLoadingScene = true;
                loadingSceneAsync = SceneManager.LoadSceneAsync(newSceneName);
                if (NetworkServer.active) NetworkServer.SendToAll(new SceneMessage { sceneName = newSceneName });
                startPositionIndex = 0;
                startPositions.Clear();
            }
        }

        private void FinishLoadScene()
        {
            NetworkServer.isLoadingScene = false;
            NetworkClient.isLoadingScene = false;
            // Outside host mode, a finished load only clears the loading flags, so
            // OnServerSceneChanged and OnClientSceneChanged are not called. Mirror calls them on a
            // dedicated server and on a client too.
            if (mode != NetworkManagerMode.Host) return;
            if (finishStartHostPending)
            {
                finishStartHostPending = false;
                FinishStartHost();
                OnServerSceneChanged(networkSceneName);
                return;
            }
            NetworkServer.SpawnObjects();
            OnServerSceneChanged(networkSceneName);
            if (NetworkClient.isConnected) OnClientSceneChanged();
            foreach (var conn in NetworkServer.connections.Values.ToArray())
            {
                if (!conn.isLocal && !conn.isReady) NetworkServer.ClientLoaded(conn);
            }
        }

        internal void OnServerConnectInternal(NetworkConnectionToClient conn)
        {
            OnServerConnect(conn);
            if (!string.IsNullOrWhiteSpace(networkSceneName) && networkSceneName != offlineScene) conn.Send(new SceneMessage { sceneName = networkSceneName });
        }

        internal void OnServerAddPlayerInternal(NetworkConnectionToClient conn)
        {
            if (autoCreatePlayer && (!playerPrefab || !playerPrefab.GetComponent<NetworkIdentity>())) Debug.LogError("The PlayerPrefab is empty or has no NetworkIdentity on the NetworkManager. Please setup a PlayerPrefab object.");
            else if (conn.identity != null) Debug.LogError("There is already a player for this connection.");
            else OnServerAddPlayer(conn);
        }

        internal void OnClientSceneInternal(SceneMessage message)
        {
            if (NetworkClient.isConnected) ClientChangeScene(message.sceneName, message.sceneOperation, message.customHandling);
        }

        private void ClientChangeScene(string newSceneName, SceneOperation sceneOperation, bool customHandling = false)
        {
            if (string.IsNullOrWhiteSpace(newSceneName)) Debug.LogError("ClientChangeScene empty scene name");
            else OnClientChangeScene(newSceneName, sceneOperation, customHandling);
        }

        public Transform GetStartPosition()
        {
            startPositions.RemoveAll(t => t == null);
            if (startPositions.Count == 0) return null;
            if (playerSpawnMethod == PlayerSpawnMethod.Random) return startPositions[UnityEngine.Random.Range(0, startPositions.Count)];
            var start = startPositions[startPositionIndex % startPositions.Count];
            startPositionIndex = (startPositionIndex + 1) % startPositions.Count;
            return start;
        }

        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }

        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);

        public virtual void OnServerReady(NetworkConnectionToClient conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            var start = GetStartPosition();
            var player = start != null ? Instantiate(playerPrefab, start.position, start.rotation) : Instantiate(playerPrefab);
            player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        public virtual void OnServerChangeScene(string newSceneName) { }
        public virtual void OnServerSceneChanged(string sceneName) { }

        public virtual void OnClientConnect()
        {
            if (!NetworkClient.ready) NetworkClient.Ready();
            if (autoCreatePlayer) NetworkClient.AddPlayer();
        }

        public virtual void OnClientDisconnect()
        {
            if (mode != NetworkManagerMode.Offline) StopClient();
        }

        /// <summary>
        /// The scene load happens inside this virtual, so an override that does not call the base
        /// loads nothing. Mirror keeps the loading outside OnClientChangeScene, which is empty
        /// there.
        /// </summary>
        public virtual void OnClientChangeScene(string newSceneName, SceneOperation sceneOperation, bool customHandling)
        {
            if (NetworkServer.active) return;
            NetworkClient.isLoadingScene = true;
            clientSceneOperation = sceneOperation;
            if (customHandling) return;
            var scene = SceneManager.GetSceneByName(newSceneName);
            if (sceneOperation == SceneOperation.Normal) loadingSceneAsync = SceneManager.LoadSceneAsync(newSceneName);
            else if (sceneOperation == SceneOperation.LoadAdditive && !scene.IsValid()) loadingSceneAsync = SceneManager.LoadSceneAsync(newSceneName, LoadSceneMode.Additive);
            else if (sceneOperation == SceneOperation.UnloadAdditive && scene.IsValid()) loadingSceneAsync = SceneManager.UnloadSceneAsync(scene);
            else NetworkClient.isLoadingScene = false;
            if (sceneOperation == SceneOperation.Normal) networkSceneName = newSceneName;
        }

        public virtual void OnClientSceneChanged()
        {
            if (!NetworkClient.ready) NetworkClient.Ready();
            if (clientSceneOperation == SceneOperation.Normal && autoCreatePlayer && NetworkClient.localPlayer == null) NetworkClient.AddPlayer();
        }

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void InitializeLobby() { }
    }
}
