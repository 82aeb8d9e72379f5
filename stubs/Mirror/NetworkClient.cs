// Stands in for Mirror: the host's own client (ready state, local player, message handlers).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkClient
    {
        private static readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();
        public static bool isLoadingScene;

        public static bool active => isConnecting || isConnected;
        public static bool isConnecting { get; private set; }
        public static bool isConnected { get; private set; }
        public static bool ready { get; internal set; }
        public static string serverAddress { get; private set; } = "";
        public static NetworkConnection connection { get; private set; }
        public static NetworkIdentity localPlayer { get; internal set; }
        public static Dictionary<uint, NetworkIdentity> spawned => NetworkServer.spawned;

        /// <summary>
        /// requireAuthentication is ignored here; Mirror uses it as an authentication check before
        /// the handler runs.
        /// </summary>
        public static void RegisterHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
        {
            if (handlers.ContainsKey(typeof(T))) Debug.LogWarning($"NetworkClient.RegisterHandler replacing handler for {typeof(T).FullName}. If replacement is intentional, use ReplaceHandler instead to avoid this warning.");
            handlers[typeof(T)] = handler;
        }

        public static void ReplaceHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage => handlers[typeof(T)] = handler;
        public static bool UnregisterHandler<T>() where T : struct, NetworkMessage => handlers.Remove(typeof(T));

        public static void Send<T>(T message, int channelId = 0) where T : struct, NetworkMessage
        {
            // The message goes straight into the server as if it came from the host's local
            // connection. It arrives at once and channelId is ignored, whereas Mirror passes it
            // through a transport.
            if (isConnected) NetworkServer.Receive(NetworkServer.localConnection, message);
            else Debug.LogError("NetworkClient.Send: not connected to a server");
        }

        public static bool Ready()
        {
            if (ready || !isConnected)
            {
                Debug.LogError(ready ? "NetworkClient is already ready. It shouldn't be called twice." : "Ready() called while not connected to a server");
                return false;
            }
            ready = true;
            // Readiness reaches the server by a direct call here rather than by a ready message
            // sent to it.
            if (NetworkManager.singleton) NetworkManager.singleton.OnServerReady(NetworkServer.localConnection);
            else NetworkServer.SetClientReady(NetworkServer.localConnection);
            return true;
        }

        public static bool AddPlayer()
        {
            if (!ready || localPlayer != null)
            {
                Debug.LogError(ready ? "NetworkClient.AddPlayer: a player was already added." : "AddPlayer: the client must be ready first.");
                return false;
            }
            if (NetworkManager.singleton) NetworkManager.singleton.OnServerAddPlayerInternal(NetworkServer.localConnection);
            return true;
        }

        public static void Disconnect()
        {
            if (!active) return;
            if (NetworkManager.singleton) NetworkManager.singleton.StopClient();
            else Shutdown();
        }

        internal static void ConnectHost()
        {
            isConnected = true;
            serverAddress = "localhost";
            connection = new NetworkConnectionToServer();
            NetworkServer.localConnection = NetworkServer.connections[0] = new NetworkConnectionToClient(0, "localhost", true);
        }

        internal static void Connect(string address)
        {
            Debug.Log("[Mirror] client connecting to " + address);
            // This only marks the client as connecting. No transport connection is made, so
            // isConnected is never set and no connect callback follows.
            isConnecting = true;
            serverAddress = address;
            connection = new NetworkConnectionToServer();
        }

        internal static void Receive<T>(T message)
        {
            if (message is NotReadyMessage) ready = false;
            if (message is SceneMessage scene)
            {
                if (NetworkManager.singleton) NetworkManager.singleton.OnClientSceneInternal(scene);
                return;
            }
            if (!handlers.TryGetValue(typeof(T), out var handler))
            {
                if (message is not NotReadyMessage) Debug.LogWarning($"Unknown message {typeof(T).Name}. No handler was registered for this message.");
                return;
            }
            try
            {
                ((Action<T>)handler)(message);
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
            }
        }

        internal static void Disconnecting()
        {
            isConnecting = isConnected = ready = false;
        }

        internal static void Shutdown()
        {
            Disconnecting();
            foreach (var identity in NetworkServer.spawned.Values.ToArray())
            {
                if (identity) identity.StopClient();
            }
            var local = NetworkServer.localConnection;
            if (local != null)
            {
                local.isConnected = local.isReady = false;
                NetworkServer.connections.Remove(local.connectionId);
                NetworkServer.localConnection = null;
            }
            Reset();
        }

        internal static void Reset()
        {
            Disconnecting();
            isLoadingScene = false;
            serverAddress = "";
            connection = null;
            localPlayer = null;
            handlers.Clear();
        }
    }
}
