// Stands in for Mirror: the server side of the host (connections, spawning, ready state, messages) and remote clients joining and leaving.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public static class NetworkServer
    {
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        private static readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();
        private static readonly List<NetworkConnectionToClient> leaving = new List<NetworkConnectionToClient>();
        private static uint nextNetId;
        private static ulong nextSceneId;
        private static int nextConnectionId;
        public static bool isLoadingScene;
        public static int maxConnections;

        static NetworkServer()
        {
            EngineLoop.OnPreUpdate += Pump;
            EngineLoop.OnReset += Reset;
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                foreach (var root in scene.GetRootGameObjects())
                {
                    foreach (var ni in root.GetComponentsInChildren<NetworkIdentity>(true))
                    {
                        // Scene objects here get ids counted up across every scene load, so an
                        // object's id depends on load order; Mirror instead gives each scene
                        // object its id in the editor and stores it with the scene.
                        if (ni.netId == 0 && ni.sceneId == 0) ni.sceneId = ++nextSceneId;
                    }
                }
            };
        }

        internal static void Init() { }

        public static bool active { get; private set; }
        public static bool activeHost => active && NetworkClient.active;
        public static NetworkConnectionToClient localConnection { get; internal set; }

        /// <summary>
        /// This stub only stores the limit and marks the server active, unlike Mirror, whose Listen
        /// also starts the active transport's server.
        /// </summary>
        public static void Listen(int maxConns)
        {
            maxConnections = maxConns;
            active = true;
        }

        public static NetworkConnectionToClient ConnectRemote(string address = "remote")
        {
            if (!active)
            {
                Debug.LogError($"ConnectRemote {address}: the server is not active");
                return null;
            }
            if (connections.Count >= maxConnections)
            {
                Debug.LogWarning($"Server full: {address} refused");
                return null;
            }
            var conn = new NetworkConnectionToClient(++nextConnectionId, address, false);
            connections[conn.connectionId] = conn;
            if (NetworkManager.singleton) NetworkManager.singleton.OnServerConnectInternal(conn);
            if (!isLoadingScene && conn.isConnected) ClientLoaded(conn);
            return conn;
        }

        internal static void ClientLoaded(NetworkConnectionToClient conn)
        {
            var manager = NetworkManager.singleton;
            if (!manager)
            {
                SetClientReady(conn);
                return;
            }
            manager.OnServerReady(conn);
            if (manager.autoCreatePlayer && conn.identity == null) manager.OnServerAddPlayerInternal(conn);
        }

        internal static void QueueDisconnect(NetworkConnectionToClient conn)
        {
            if (!leaving.Contains(conn)) leaving.Add(conn);
        }

        private static void Pump()
        {
            foreach (var conn in leaving.ToArray())
            {
                leaving.Remove(conn);
                Disconnected(conn);
            }
        }

        private static void Disconnected(NetworkConnectionToClient conn)
        {
            if (!conn.isConnected || connections.GetValueOrDefault(conn.connectionId) != conn) return;
            if (conn.isLocal)
            {
                NetworkClient.Disconnect();
                return;
            }
            conn.isConnected = false;
            SetClientNotReady(conn);
            connections.Remove(conn.connectionId);
            if (NetworkManager.singleton) NetworkManager.singleton.OnServerDisconnect(conn);
            else DestroyPlayerForConnection(conn);
        }

        public static void Spawn(GameObject obj, NetworkConnectionToClient ownerConnection = null)
        {
            var identity = obj ? obj.GetComponent<NetworkIdentity>() : null;
            if (!active) Debug.LogError($"SpawnObject for {obj}, NetworkServer is not active. Cannot spawn objects without an active server.");
            else if (!identity) Debug.LogError($"SpawnObject {obj} has no NetworkIdentity. Please add a NetworkIdentity to {obj}");
            else if (obj.IsPrefab) Debug.LogError($"GameObject {obj.name} is a prefab, it can't be spawned. Instantiate it first.");
            else if (identity.netId != 0) Debug.LogWarning($"{obj} with netId={identity.netId} was already spawned.");
            else
            {
                identity.connectionToClient = ownerConnection;
                identity.isOwned = ownerConnection != null && ownerConnection == localConnection;
                identity.isClient = NetworkClient.active;
                identity.isServer = true;
                identity.netId = ++nextNetId;
                spawned[identity.netId] = identity;
                identity.Each(b => b.OnStartServer());
                foreach (var conn in connections.Values.ToArray())
                {
                    if (conn.isReady && identity.netId != 0) conn.Show(identity);
                }
            }
        }

        public static bool SpawnObjects()
        {
            if (!active) return false;
            var scene = UnityEngine.Object.FindObjectsByType<NetworkIdentity>(FindObjectsInactive.Include, FindObjectsSortMode.None).Where(ni => ni.sceneId != 0 && ni.netId == 0).ToArray();
            foreach (var ni in scene) ni.gameObject.SetActive(true);
            foreach (var ni in scene)
            {
                if (ni && ni.netId == 0) Spawn(ni.gameObject);
            }
            return true;
        }

        public static void Destroy(GameObject obj) => Despawn(obj, true);
        public static void UnSpawn(GameObject obj) => Despawn(obj, false);

        private static void Despawn(GameObject obj, bool destroy)
        {
            var identity = obj ? obj.GetComponent<NetworkIdentity>() : null;
            if (identity && identity.netId != 0) Despawn(identity, destroy);
            else if (obj && destroy) UnityEngine.Object.Destroy(obj);
        }

        internal static void Despawn(NetworkIdentity identity, bool destroy)
        {
            spawned.Remove(identity.netId);
            foreach (var conn in identity.observers.ToArray())
            {
                if (!conn.isLocal && conn.isReady) conn.Send(new ObjectDestroyMessage { netId = identity.netId });
            }
            identity.observers.Clear();
            identity.StopClient();
            if (identity.isServer) identity.Each(b => b.OnStopServer());
            if (NetworkClient.localPlayer == identity) NetworkClient.localPlayer = null;
            identity.ResetState();
            if (destroy) UnityEngine.Object.Destroy(identity.gameObject);
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            var identity = player ? player.GetComponent<NetworkIdentity>() : null;
            if (!identity)
            {
                Debug.LogWarning($"AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to {player}");
                return false;
            }
            if (conn.identity != null)
            {
                Debug.Log("AddPlayer: player object already exists");
                return false;
            }
            conn.identity = identity;
            identity.connectionToClient = conn;
            if (conn == localConnection) NetworkClient.localPlayer = identity;
            SetClientReady(conn);
            if (identity.netId == 0) Spawn(player, conn);
            else if (conn.isReady) conn.Show(identity);
            return true;
        }

        public static bool ReplacePlayerForConnection(NetworkConnectionToClient conn, GameObject player, bool keepAuthority = false)
        {
            var identity = player ? player.GetComponent<NetworkIdentity>() : null;
            var previous = conn.identity;
            if (!identity || identity == previous || (identity.connectionToClient != null && identity.connectionToClient != conn))
            {
                Debug.LogError($"Cannot replace player for {conn} with {player}");
                return false;
            }
            conn.identity = identity;
            if (conn == localConnection) NetworkClient.localPlayer = identity;
            if (identity.netId == 0) Spawn(player, conn);
            else
            {
                identity.SetOwner(conn);
                if (conn == localConnection && identity.clientStarted) identity.Each(b => b.OnStartLocalPlayer());
                else if (conn.isReady) conn.Show(identity);
            }
            if (previous && !keepAuthority) previous.SetOwner(null);
            return true;
        }

        public static void DestroyPlayerForConnection(NetworkConnectionToClient conn)
        {
            foreach (var identity in conn.owned.ToArray())
            {
                if (identity && identity.sceneId != 0) identity.SetOwner(null);
                else if (identity) Destroy(identity.gameObject);
            }
            conn.owned.Clear();
            conn.identity = null;
        }

        public static void SetClientReady(NetworkConnectionToClient conn)
        {
            conn.isReady = true;
            if (conn.identity == null) return;
            foreach (var identity in spawned.Values.ToArray())
            {
                if (identity && identity.gameObject.activeSelf) conn.Show(identity);
            }
        }

        public static void SetClientNotReady(NetworkConnectionToClient conn)
        {
            if (!conn.isReady) return;
            conn.isReady = false;
            foreach (var identity in spawned.Values) identity.observers.Remove(conn);
            conn.Send(new NotReadyMessage());
        }

        public static void SetAllClientsNotReady()
        {
            foreach (var conn in connections.Values.ToArray()) SetClientNotReady(conn);
        }

        public static void SendToAll<T>(T message, int channelId = 0, bool sendToReadyOnly = false) where T : struct, NetworkMessage
        {
            if (!active)
            {
                Debug.LogWarning("Can not send using NetworkServer.SendToAll<T>(T msg) because NetworkServer is not active");
                return;
            }
            foreach (var conn in connections.Values.ToArray())
            {
                if (!sendToReadyOnly || conn.isReady) conn.Send(message, channelId);
            }
        }

        public static void SendToReady<T>(T message, int channelId = 0) where T : struct, NetworkMessage => SendToAll(message, channelId, true);

        /// <summary>
        /// requireAuthentication is ignored here, so every connection's messages reach the handler;
        /// in Mirror a handler registered with it set refuses messages from connections that are
        /// not yet authenticated and disconnects them.
        /// </summary>
        public static void RegisterHandler<T>(Action<NetworkConnectionToClient, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage => handlers[typeof(T)] = handler;

        internal static void Receive<T>(NetworkConnectionToClient conn, T message) where T : struct, NetworkMessage
        {
            if (!active || conn == null || !conn.isConnected) return;
            var copy = NetworkWriter.Copy(message);
            if (!handlers.TryGetValue(typeof(T), out var handler))
            {
                Debug.LogWarning($"Unknown message {typeof(T).Name} from {conn}. No handler was registered for this message.");
                return;
            }
            try
            {
                ((Action<NetworkConnectionToClient, T>)handler)(conn, copy);
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
            }
        }

        internal static void Shutdown()
        {
            foreach (var conn in connections.Values.ToArray())
            {
                if (!conn.isLocal) Disconnected(conn);
            }
            foreach (var identity in spawned.Values.ToArray())
            {
                if (!identity) continue;
                bool sceneObject = identity.sceneId != 0;
                Despawn(identity, !sceneObject);
                if (sceneObject) identity.gameObject.SetActive(false);
            }
            Clear();
        }

        private static void Reset()
        {
            Clear();
            nextConnectionId = 0;
            NetworkClient.Reset();
            NetworkManager.ResetStatics();
        }

        private static void Clear()
        {
            active = isLoadingScene = false;
            localConnection = null;
            connections.Clear();
            spawned.Clear();
            handlers.Clear();
            leaving.Clear();
            NetworkBehaviour.sender = null;
        }
    }
}
