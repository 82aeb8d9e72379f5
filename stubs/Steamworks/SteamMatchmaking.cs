// Stands in for Steamworks.NET: matchmaking over the lobbies kept in the process.
using System.Linq;

namespace Steamworks
{
    public static class SteamMatchmaking
    {
        /// <summary>
        /// Returns no SteamAPICall_t, unlike Steamworks.NET; LobbyCreated_t and LobbyEnter_t arrive
        /// only as queued callbacks on the next RunCallbacks.
        /// </summary>
        public static void CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            CSteamID id = Steam.NewLobby(Steam.Local, eLobbyType, cMaxMembers);
            Steam.Post(Steam.Local, new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id.m_SteamID });
            Steam.Post(Steam.Local, new LobbyEnter_t { m_ulSteamIDLobby = id.m_SteamID, m_EChatRoomEnterResponse = (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess });
        }

        public static void JoinLobby(CSteamID steamIDLobby)
        {
            EChatRoomEnterResponse response = Steam.Join(Steam.Local, steamIDLobby);
            Steam.Post(Steam.Local, new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_EChatRoomEnterResponse = (uint)response });
        }

        public static void LeaveLobby(CSteamID steamIDLobby) => Steam.Leave(Steam.Local, steamIDLobby);

        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue) => Steam.SetData(Steam.Local, steamIDLobby, pchKey, pchValue);

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            return Steam.Lobbies.TryGetValue(steamIDLobby, out Lobby lobby) && lobby.data.TryGetValue(pchKey, out string value) ? value : string.Empty;
        }

        public static bool SetLobbyMemberLimit(CSteamID steamIDLobby, int cMaxMembers)
        {
            Lobby lobby = Steam.Owned(Steam.Local, steamIDLobby);
            if (lobby != null) lobby.limit = cMaxMembers;
            return lobby != null;
        }

        public static int GetLobbyMemberLimit(CSteamID steamIDLobby) => Steam.Lobbies.TryGetValue(steamIDLobby, out Lobby lobby) ? lobby.limit : 0;

        public static bool SetLobbyJoinable(CSteamID steamIDLobby, bool bLobbyJoinable)
        {
            Lobby lobby = Steam.Owned(Steam.Local, steamIDLobby);
            if (lobby != null) lobby.joinable = bLobbyJoinable;
            return lobby != null;
        }

        public static int GetNumLobbyMembers(CSteamID steamIDLobby) => Steam.Lobbies.TryGetValue(steamIDLobby, out Lobby lobby) ? lobby.members.Count : 0;

        public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
        {
            return Steam.Lobbies.TryGetValue(steamIDLobby, out Lobby lobby) && iMember >= 0 && iMember < lobby.members.Count ? lobby.members[iMember] : CSteamID.Nil;
        }

        public static CSteamID GetLobbyOwner(CSteamID steamIDLobby) => Steam.Lobbies.TryGetValue(steamIDLobby, out Lobby lobby) ? lobby.owner : CSteamID.Nil;

        // Every lobby here is in the same process, so every distance admits it.
        public static void AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter eLobbyDistanceFilter) { }

        public static void AddRequestLobbyListStringFilter(string pchKeyToMatch, string pchValueToMatch, ELobbyComparison eComparisonType)
        {
            Steam.Filters.Add((pchKeyToMatch, pchValueToMatch, eComparisonType));
        }

        public static void AddRequestLobbyListResultCountFilter(int cMaxResults) => Steam.MaxResults = cMaxResults;

        /// <summary>
        /// Also returns no SteamAPICall_t: the list is built at once from public, joinable lobbies
        /// in the process, and LobbyMatchList_t is queued.
        /// </summary>
        public static void RequestLobbyList()
        {
            Steam.Results = Steam.Lobbies
                .Where(l => l.Value.type == ELobbyType.k_ELobbyTypePublic && l.Value.joinable && Steam.Filters.All(f => l.Value.data.TryGetValue(f.key, out string v) && (v == f.value) == (f.cmp == ELobbyComparison.k_ELobbyComparisonEqual)))
                .Select(l => l.Key).Take(Steam.MaxResults).ToList();
            Steam.Filters.Clear();
            Steam.MaxResults = 50;
            Steam.Post(Steam.Local, new LobbyMatchList_t { m_nLobbiesMatching = (uint)Steam.Results.Count });
        }

        public static CSteamID GetLobbyByIndex(int iLobby) => iLobby >= 0 && iLobby < Steam.Results.Count ? Steam.Results[iLobby] : CSteamID.Nil;

        public static bool RequestLobbyData(CSteamID steamIDLobby)
        {
            byte found = (byte)(Steam.Lobbies.ContainsKey(steamIDLobby) ? 1 : 0);
            Steam.Post(Steam.Local, new LobbyDataUpdate_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_ulSteamIDMember = steamIDLobby.m_SteamID, m_bSuccess = found });
            return true;
        }
    }
}
