// Stands in for Steamworks.NET: the local user, friends' names and avatars, achievements, and other users driven by the host and tests.
using System;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID() => Steam.Local;
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => Steam.Users[Steam.Local];
        public static string GetFriendPersonaName(CSteamID steamIDFriend) => Steam.Users.TryGetValue(steamIDFriend, out string name) ? name : string.Empty;
        /// <summary>
        /// Gives handle 1 for every known user and 0 otherwise, in place of a real avatar handle.
        /// </summary>
        public static int GetSmallFriendAvatar(CSteamID steamIDFriend) => Steam.Users.ContainsKey(steamIDFriend) ? 1 : 0;
    }

    // Every known user has the same blank 32x32 avatar, image handle 1.
    public static class SteamUtils
    {
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = pnHeight = iImage == 1 ? 32u : 0u;
            return iImage == 1;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            if (iImage != 1 || nDestBufferSize < 32 * 32 * 4) return false;
            Array.Clear(pubDest, 0, 32 * 32 * 4);
            return true;
        }
    }

    public static class SteamUserStats
    {
        /// <summary>
        /// Unlike Steamworks.NET, a new unlock is logged and kept only in process memory.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            if (Steam.Achievements.Add(pchName)) Debug.Log("Steam achievement unlocked: " + pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = Steam.Achievements.Contains(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            Steam.Achievements.Remove(pchName);
            return true;
        }
    }

    public static class SteamUsers
    {
        public static CSteamID Create(string name) => Steam.AddUser(name);

        public static CSteamID HostLobby(CSteamID user, ELobbyType type, int maxMembers, params string[] keyValues)
        {
            CSteamID lobby = Steam.NewLobby(user, type, maxMembers);
            for (int i = 0; i + 1 < keyValues.Length; i += 2) Steam.SetData(user, lobby, keyValues[i], keyValues[i + 1]);
            return lobby;
        }

        public static EChatRoomEnterResponse JoinLobby(CSteamID user, CSteamID lobby) => Steam.Join(user, lobby);
        public static void LeaveLobby(CSteamID user, CSteamID lobby) => Steam.Leave(user, lobby);
        public static bool SetLobbyData(CSteamID user, CSteamID lobby, string key, string value) => Steam.SetData(user, lobby, key, value);

        public static void InviteLocalUser(CSteamID from, CSteamID lobby)
        {
            Steam.Post(Steam.Local, new GameLobbyJoinRequested_t { m_steamIDLobby = lobby, m_steamIDFriend = from });
        }
    }
}
