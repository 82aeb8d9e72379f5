// Stands in for Steamworks.NET: the Steam client kept in the process (users, lobbies, callbacks pumped each frame).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SteamManager
{
    /// <summary>
    /// Always true here, while the real SteamManager is true only after SteamAPI.Init succeeds.
    /// </summary>
    public static bool Initialized => Steamworks.Steam.Running;
}

namespace Steamworks
{
    public struct CSteamID : IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();
        public ulong m_SteamID;

        public CSteamID(ulong id) { m_SteamID = id; }

        public static explicit operator CSteamID(ulong id) => new CSteamID(id);
        public static bool operator ==(CSteamID a, CSteamID b) => a.m_SteamID == b.m_SteamID;
        public static bool operator !=(CSteamID a, CSteamID b) => a.m_SteamID != b.m_SteamID;
        public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;
        public override bool Equals(object obj) => obj is CSteamID other && Equals(other);
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public override string ToString() => m_SteamID.ToString();
    }

    public sealed class Callback<T>
    {
        private readonly Action<object> dispatch;

        private Callback(Action<T> func)
        {
            dispatch = p => { if (p is T t) func(t); };
            Steam.Handlers.Add(dispatch);
        }

        public static Callback<T> Create(Action<T> func) => new Callback<T>(func);
        public void Unregister() => Steam.Handlers.Remove(dispatch);
        public void Dispose() => Unregister();
    }

    public static class SteamAPI
    {
        public static void RunCallbacks()
        {
            List<object> due = Steam.Queue;
            Steam.Queue = new List<object>();
            foreach (object payload in due)
            {
                // Unlike Steamworks.NET, each payload is logged with all its public fields before
                // any handler runs.
                Debug.Log("[Steam] " + payload.GetType().Name + " " + string.Join(", ", Array.ConvertAll(payload.GetType().GetFields(), f => f.Name + "=" + f.GetValue(payload))));
                foreach (Action<object> handler in Steam.Handlers.ToArray())
                {
                    if (!Steam.Handlers.Contains(handler)) continue;
                    try
                    {
                        handler(payload);
                    }
                    catch (Exception e)
                    {
                        EngineLoop.Report(e);
                    }
                }
            }
        }
    }

    public enum EResult { k_EResultOK = 1 }
    public enum ELobbyType { k_ELobbyTypePrivate, k_ELobbyTypeFriendsOnly, k_ELobbyTypePublic, k_ELobbyTypeInvisible }
    public enum ELobbyComparison { k_ELobbyComparisonEqual = 0, k_ELobbyComparisonNotEqual = 3 }
    public enum ELobbyDistanceFilter { k_ELobbyDistanceFilterClose, k_ELobbyDistanceFilterDefault, k_ELobbyDistanceFilterFar, k_ELobbyDistanceFilterWorldwide }
    public enum EChatRoomEnterResponse { k_EChatRoomEnterResponseSuccess = 1, k_EChatRoomEnterResponseDoesntExist, k_EChatRoomEnterResponseNotAllowed, k_EChatRoomEnterResponseFull }

    public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }
    public struct LobbyEnter_t { public ulong m_ulSteamIDLobby; public uint m_EChatRoomEnterResponse; }
    public struct LobbyMatchList_t { public uint m_nLobbiesMatching; }
    public struct LobbyDataUpdate_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDMember; public byte m_bSuccess; }
    public struct LobbyKicked_t { public ulong m_ulSteamIDLobby; }
    public struct GameLobbyJoinRequested_t { public CSteamID m_steamIDLobby; public CSteamID m_steamIDFriend; }

    internal sealed class Lobby
    {
        public CSteamID owner;
        public ELobbyType type;
        public int limit;
        public bool joinable = true;
        public readonly List<CSteamID> members = new List<CSteamID>();
        public readonly Dictionary<string, string> data = new Dictionary<string, string>();
    }

    internal static class Steam
    {
        public static readonly bool Running = true;
        /// <summary>
        /// The local id comes from STEAM_USER_ID, or a fixed id when that is unset or unparsable,
        /// rather than from a logged-in Steam client.
        /// </summary>
        public static readonly CSteamID Local = new CSteamID(ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_USER_ID"), out ulong id) ? id : 76561197960265729UL);
        public static readonly Dictionary<CSteamID, string> Users = new Dictionary<CSteamID, string>();
        public static readonly Dictionary<CSteamID, Lobby> Lobbies = new Dictionary<CSteamID, Lobby>();
        public static readonly List<Action<object>> Handlers = new List<Action<object>>();
        public static readonly HashSet<string> Achievements = new HashSet<string>();
        public static readonly List<(string key, string value, ELobbyComparison cmp)> Filters = new List<(string, string, ELobbyComparison)>();
        public static List<CSteamID> Results = new List<CSteamID>();
        public static List<object> Queue = new List<object>();
        public static int MaxResults;
        private static ulong lastUser, lastLobby;

        static Steam()
        {
            EngineLoop.OnPreUpdate += SteamAPI.RunCallbacks;
            EngineLoop.OnReset += Clear;
            Clear();
        }

        private static void Clear()
        {
            Users.Clear();
            Lobbies.Clear();
            Handlers.Clear();
            Achievements.Clear();
            Filters.Clear();
            Results.Clear();
            Queue.Clear();
            MaxResults = 50;
            Users[Local] = Environment.GetEnvironmentVariable("STEAM_USER_NAME") ?? "Host";
            lastUser = Local.m_SteamID;
            lastLobby = 109775241000000000UL;
        }

        public static void Post(CSteamID to, object payload)
        {
            // Steam batches lobby data changes into one update.
            if (to == Local && !(payload is LobbyDataUpdate_t && Queue.Contains(payload))) Queue.Add(payload);
        }

        public static CSteamID AddUser(string name)
        {
            foreach (KeyValuePair<CSteamID, string> user in Users)
            {
                if (user.Value == name) return user.Key;
            }
            CSteamID id = new CSteamID(++lastUser);
            Users[id] = name;
            return id;
        }

        public static CSteamID NewLobby(CSteamID owner, ELobbyType type, int limit)
        {
            CSteamID id = new CSteamID(++lastLobby);
            Lobby lobby = new Lobby { owner = owner, type = type, limit = limit };
            lobby.members.Add(owner);
            Lobbies[id] = lobby;
            return id;
        }

        public static Lobby Owned(CSteamID user, CSteamID id) => Lobbies.TryGetValue(id, out Lobby lobby) && lobby.owner == user ? lobby : null;

        public static EChatRoomEnterResponse Join(CSteamID user, CSteamID id)
        {
            if (!Lobbies.TryGetValue(id, out Lobby lobby)) return EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
            if (lobby.members.Contains(user)) return EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
            if (!lobby.joinable) return EChatRoomEnterResponse.k_EChatRoomEnterResponseNotAllowed;
            if (lobby.members.Count >= lobby.limit) return EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
            lobby.members.Add(user);
            return EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
        }

        public static void Leave(CSteamID user, CSteamID id)
        {
            if (!Lobbies.TryGetValue(id, out Lobby lobby) || !lobby.members.Remove(user)) return;
            if (lobby.members.Count == 0) Lobbies.Remove(id);
            else if (lobby.owner == user) lobby.owner = lobby.members[0];
        }

        public static bool SetData(CSteamID user, CSteamID id, string key, string value)
        {
            Lobby lobby = Owned(user, id);
            if (lobby == null) return false;
            if (lobby.data.TryGetValue(key, out string old) && old == value) return true;
            lobby.data[key] = value;
            foreach (CSteamID member in lobby.members)
            {
                Post(member, new LobbyDataUpdate_t { m_ulSteamIDLobby = id.m_SteamID, m_ulSteamIDMember = id.m_SteamID, m_bSuccess = 1 });
            }
            return true;
        }
    }
}
