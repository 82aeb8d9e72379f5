// Stands in for Mirror: NetworkIdentity, an object's net id, owner and its server / host client state and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        [NonSerialized] private NetworkConnectionToClient owner;
        [NonSerialized] internal bool clientStarted;
        [NonSerialized] internal readonly List<NetworkConnectionToClient> observers = new List<NetworkConnectionToClient>();

        [field: NonSerialized] public uint netId { get; internal set; }
        [field: NonSerialized] public ulong sceneId { get; internal set; }
        [field: NonSerialized] public bool isServer { get; internal set; }
        [field: NonSerialized] public bool isClient { get; internal set; }
        [field: NonSerialized] public bool isOwned { get; internal set; }
        public bool isLocalPlayer => ReferenceEquals(NetworkClient.localPlayer, this);
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        /// <summary>
        /// The components are looked up again on every access, so ones added or removed later are
        /// included; Mirror caches this array.
        /// </summary>
        public NetworkBehaviour[] NetworkBehaviours => GetComponentsInChildren<NetworkBehaviour>(true);

        public NetworkConnectionToClient connectionToClient
        {
            get => owner;
            internal set
            {
                owner?.owned.Remove(this);
                owner = value;
                owner?.owned.Add(this);
            }
        }

        private void Awake() => NetworkServer.Init();

        private void OnDestroy()
        {
            if (netId != 0 && NetworkServer.spawned.TryGetValue(netId, out var found) && ReferenceEquals(found, this)) NetworkServer.Despawn(this, false);
        }

        public bool AssignClientAuthority(NetworkConnectionToClient conn)
        {
            if (!isServer) Debug.LogError($"AssignClientAuthority can only be called on the server for spawned objects: {name}");
            else if (conn == null) Debug.LogError($"AssignClientAuthority for {name} owner cannot be null. Use RemoveClientAuthority() instead.");
            else if (owner != null && conn != owner) Debug.LogError($"AssignClientAuthority for {name} already has an owner. Use RemoveClientAuthority() first.");
            else
            {
                SetOwner(conn);
                return true;
            }
            return false;
        }

        public void RemoveClientAuthority()
        {
            if (!isServer) Debug.LogError($"RemoveClientAuthority can only be called on the server for spawned objects: {name}");
            else if (owner?.identity == this) Debug.LogError("RemoveClientAuthority cannot remove authority for a player object");
            else if (owner != null) SetOwner(null);
        }

        internal void SetOwner(NetworkConnectionToClient conn)
        {
            var old = owner;
            if (old == conn) return;
            connectionToClient = conn;
            old?.OwnerChanged(this);
            conn?.OwnerChanged(this);
        }

        internal void Each(Action<NetworkBehaviour> call)
        {
            foreach (var b in NetworkBehaviours)
            {
                try
                {
                    call(b);
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                }
            }
        }

        private bool OwnedByHost => owner != null && owner == NetworkServer.localConnection;

        internal void StartClient()
        {
            if (clientStarted) return;
            clientStarted = isClient = true;
            bool owned = isOwned = OwnedByHost;
            Each(b => b.OnStartClient());
            // Authority given during OnStartClient has already started it (NotifyAuthority).
            if (owned && isOwned) Each(b => b.OnStartAuthority());
            if (isLocalPlayer) Each(b => b.OnStartLocalPlayer());
        }

        internal void NotifyAuthority()
        {
            if (!clientStarted || isOwned == OwnedByHost) return;
            isOwned = !isOwned;
            Each(b =>
            {
                if (isOwned) b.OnStartAuthority();
                else b.OnStopAuthority();
            });
        }

        internal void StopClient()
        {
            if (!clientStarted) return;
            if (isLocalPlayer) Each(b => b.OnStopLocalPlayer());
            Each(b => b.OnStopClient());
            if (isOwned) Each(b => b.OnStopAuthority());
            clientStarted = isClient = isOwned = false;
        }

        internal void ResetState()
        {
            netId = 0;
            isServer = isClient = isOwned = clientStarted = false;
            connectionToClient = null;
        }
    }
}
