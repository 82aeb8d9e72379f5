// Stands in for Mirror: NetworkBehaviour, and the calls the woven Game.dll makes for SyncVar stores, Commands and RPCs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Mirror
{
    public class NetworkBehaviour : MonoBehaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> hooks = new Dictionary<(Type, string), MethodInfo>();
        private static MethodBase passing;
        internal static NetworkConnectionToClient sender;
        [NonSerialized] private NetworkIdentity identity;
        [NonSerialized] private readonly HashSet<string> hooksRunning = new HashSet<string>();

        public NetworkIdentity netIdentity => identity ? identity : identity = GetComponentInParent<NetworkIdentity>(true);
        private NetworkIdentity Id => netIdentity ? identity : null;
        public uint netId => Id?.netId ?? 0;
        public bool isServer => Id?.isServer == true;
        public bool isClient => Id?.isClient == true;
        public bool isLocalPlayer => Id?.isLocalPlayer == true;
        public bool isOwned => Id?.isOwned == true;
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        public NetworkConnectionToClient connectionToClient => Id?.connectionToClient;
        public NetworkConnection connectionToServer => isClient ? NetworkClient.connection : null;
        public byte ComponentIndex => (byte)Array.IndexOf(netIdentity.NetworkBehaviours, this);

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStopLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }

        public void WeaverSetSyncVar<T>(ref T field, T value, string name, string hook)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            T old = field;
            field = value;
            // The new value goes at once to each ready remote observer, while Mirror marks the
            // field dirty and sends it with the next sync.
            if (isServer) SyncToRemotes(name, value);
            if (hook == null || !NetworkServer.activeHost || !hooksRunning.Add(hook)) return;
            try
            {
                var method = Hook(GetType(), hook);
                // A hook that cannot be found is only logged, and only when the value changes,
                // while Mirror's weaver rejects it at build time.
                if (method == null) Debug.LogError($"SyncVar hook {hook}(old, new) not found on {GetType().Name}");
                else method.Invoke(this, new object[] { old, value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                hooksRunning.Remove(hook);
            }
        }

        private void SyncToRemotes<T>(string name, T value)
        {
            foreach (var conn in netIdentity.observers.ToArray())
            {
                if (conn.isLocal || !conn.isReady) continue;
                try
                {
                    conn.Record(new Received(name, this, new object[] { NetworkWriter.Copy(value) }, null));
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                }
            }
        }

        private static MethodInfo Hook(Type type, string name)
        {
            if (hooks.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 2);
            }
            return hooks[(type, name)] = m;
        }

        public static bool WeaverGuard(bool server, string name)
        {
            if (server ? NetworkServer.active : NetworkClient.active) return true;
            string side = server ? "server" : "client";
            Debug.LogWarning($"[{(server ? "Server" : "Client")}] function '{name}' called when {side} was not active");
            return false;
        }

        public static bool WeaverRun(NetworkBehaviour behaviour, RuntimeMethodHandle handle, object[] args)
        {
            var method = MethodBase.GetMethodFromHandle(handle);
            if (passing == method)
            {
                passing = null;
                return true;
            }
            if (method.IsDefined(typeof(CommandAttribute))) Command(behaviour, method, args);
            else if (method.IsDefined(typeof(ClientRpcAttribute))) ClientRpc(behaviour, method, args);
            else TargetRpc(behaviour, method, args);
            return false;
        }

        private static void Command(NetworkBehaviour b, MethodBase m, object[] args)
        {
            var conn = sender ?? NetworkServer.localConnection;
            string name = $"Command {m.Name} on {b.name}";
            if (conn == null || !conn.isConnected) Debug.LogError($"{name} called without an active client.");
            else if (!b.isServer) Debug.LogWarning($"{name}: the object is not spawned.");
            else if (!conn.isReady) Debug.LogWarning($"{name} received while client {conn} is not ready.");
            else if (m.GetCustomAttribute<CommandAttribute>().requiresAuthority && b.connectionToClient != conn) Debug.LogWarning($"{name} called by {conn} without authority.");
            else if (Pack(m, args, conn, out var copy)) Invoke(b, m, copy);
        }

        private static void ClientRpc(NetworkBehaviour b, MethodBase m, object[] args)
        {
            if (!NetworkServer.active) Debug.LogError($"RPC Function {m.Name} called without an active server.");
            else if (!b.isServer) Debug.LogWarning($"ClientRpc {m.Name} called on un-spawned object: {b.name}");
            else
            {
                bool includeOwner = m.GetCustomAttribute<ClientRpcAttribute>().includeOwner;
                foreach (var conn in b.netIdentity.observers.ToArray())
                {
                    if (conn.isReady && (includeOwner || conn != b.connectionToClient)) conn.ReceiveRpc(b, m, args);
                }
            }
        }

        private static void TargetRpc(NetworkBehaviour b, MethodBase m, object[] args)
        {
            var target = (args.Length > 0 ? args[0] as NetworkConnectionToClient : null) ?? b.connectionToClient;
            if (!NetworkServer.active) Debug.LogError($"TargetRPC {m.Name} was called on {b.name} when server not active.");
            else if (!b.isServer) Debug.LogWarning($"TargetRpc {m.Name} called on {b.name} but that object has not been spawned or has been unspawned.");
            else if (target == null) Debug.LogError($"TargetRPC {m.Name} was given a null connection, make sure the object {b.name} has an owner or you pass in the target connection");
            else target.ReceiveRpc(b, m, args);
        }

        internal static bool Pack(MethodBase m, object[] args, NetworkConnectionToClient conn, out object[] copy)
        {
            var ps = m.GetParameters();
            copy = new object[args.Length];
            try
            {
                for (int i = 0; i < ps.Length; i++)
                {
                    var type = ps[i].ParameterType;
                    copy[i] = typeof(NetworkConnection).IsAssignableFrom(type) ? conn ?? args[i] : NetworkWriter.Copy(type, args[i]);
                }
                return true;
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
                return false;
            }
        }

        internal static void Invoke(NetworkBehaviour b, MethodBase m, object[] args)
        {
            var previous = sender;
            sender = null;
            passing = m;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.Report(e.InnerException);
            }
            finally
            {
                passing = null;
                sender = previous;
            }
        }
    }
}
