// Stands in for Mirror: connections; a remote client's connection records what it is sent and sends that player's commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public readonly HashSet<NetworkIdentity> owned = new HashSet<NetworkIdentity>();
        public bool isAuthenticated = true;

        public NetworkIdentity identity { get; internal set; }
        public bool isReady { get; internal set; }

        public abstract void Send<T>(T message, int channelId = 0) where T : struct, NetworkMessage;
        public abstract void Disconnect();
    }

    public class NetworkConnectionToServer : NetworkConnection
    {
        public override void Send<T>(T message, int channelId = 0) => NetworkClient.Send(message, channelId);
        public override void Disconnect() => NetworkClient.Disconnect();
    }

    public sealed record Received(string name, NetworkBehaviour target, object[] args, object message);

    public class NetworkConnectionToClient : NetworkConnection
    {
        public readonly int connectionId;
        public readonly string address;
        internal readonly bool isLocal;
        public readonly List<Received> received = new List<Received>();

        public event Action<Received> onReceived;

        public bool isConnected { get; internal set; } = true;

        internal NetworkConnectionToClient(int connectionId, string address, bool isLocal)
        {
            this.connectionId = connectionId;
            this.address = address;
            this.isLocal = isLocal;
        }

        public override string ToString() => $"connection({connectionId})";

        public override void Send<T>(T message, int channelId = 0)
        {
            if (!isConnected) return;
            var copy = NetworkWriter.Copy(message);
            // A message for the host's own client is delivered at once, and messages for remote
            // clients are only stored in received. Mirror would send them through its transport.
            if (isLocal) NetworkClient.Receive(copy);
            else Record(new Received(typeof(T).Name, null, null, copy));
        }

        public override void Disconnect() => NetworkServer.QueueDisconnect(this);

        public IEnumerable<T> Messages<T>() => received.Select(r => r.message).OfType<T>();
        public IEnumerable<object[]> Rpcs(string name) => received.Where(r => r.message == null && r.name == name).Select(r => r.args);

        public void Run(Action action)
        {
            var previous = NetworkBehaviour.sender;
            NetworkBehaviour.sender = this;
            try
            {
                action();
            }
            finally
            {
                NetworkBehaviour.sender = previous;
            }
        }

        /// <summary>
        /// This calls the named [Command] method directly through reflection on the caller's
        /// thread. There is no check that this connection owns the target, a check Mirror makes for
        /// commands that require authority.
        /// </summary>
        public void SendCommand(NetworkBehaviour target, string command, params object[] args)
        {
            MethodInfo m = null;
            for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == command && x.IsDefined(typeof(CommandAttribute)));
            }
            if (m == null) throw new ArgumentException($"{target.GetType().Name} has no [Command] {command}");
            var ps = m.GetParameters();
            var full = ps.Select((p, i) => i < args.Length ? args[i] : p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            Run(() => m.Invoke(target, full));
        }

        public void SendToServer<T>(T message) where T : struct, NetworkMessage => NetworkServer.Receive(this, message);

        internal void Record(Received r)
        {
            received.Add(r);
            onReceived?.Invoke(r);
        }

        internal void Show(NetworkIdentity ni)
        {
            if (!ni.observers.Contains(this)) ni.observers.Add(this);
            if (isLocal)
            {
                ni.StartClient();
                return;
            }
            var t = ni.transform;
            Send(new SpawnMessage
            {
                netId = ni.netId,
                isLocalPlayer = identity == ni,
                isOwner = ni.connectionToClient == this,
                sceneId = ni.sceneId,
                position = t.localPosition,
                rotation = t.localRotation,
                scale = t.localScale
            });
        }

        internal void ReceiveRpc(NetworkBehaviour b, MethodBase m, object[] args)
        {
            if (!NetworkBehaviour.Pack(m, args, null, out var copy)) return;
            if (!isLocal) Record(new Received(m.Name, b, copy, null));
            else if (b.netIdentity.clientStarted) NetworkBehaviour.Invoke(b, m, copy);
        }

        internal void OwnerChanged(NetworkIdentity ni)
        {
            if (isLocal) ni.NotifyAuthority();
            else if (ni.observers.Contains(this)) Send(new ChangeOwnerMessage { netId = ni.netId, isOwner = ni.connectionToClient == this, isLocalPlayer = identity == ni });
        }
    }
}
