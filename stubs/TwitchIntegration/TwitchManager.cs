// Stands in for the Twitch integration: sign-in, the chat connection and chat commands handed to the game's handlers; no server.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TwitchIntegration
{
    public static class TwitchManager
    {
        static readonly List<Action<string, string>> handlers = new List<Action<string, string>>();

        static TwitchManager()
        {
            EngineLoop.OnReset += () =>
            {
                handlers.Clear();
                IsInitialized = IsAuthenticated = IsConnected = false;
                Username = Channel = null;
                OnTwitchClientJoinedChat = OnTwitchClientFailedToConnect = null;
            };
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsAuthenticated { get; private set; }
        public static bool IsConnected { get; private set; }
        public static string Username { get; private set; }
        public static string Channel { get; private set; }

        public static event Action OnTwitchClientJoinedChat;
        public static event Action OnTwitchClientFailedToConnect;

        public static void Initialize()
        {
            IsInitialized = true;
            Connect();
        }

        public static void Authenticate(string username, string channelName, Action<bool> callback)
        {
            IsAuthenticated = !string.IsNullOrWhiteSpace(username) && !string.IsNullOrWhiteSpace(channelName);
            Username = IsAuthenticated ? username.Trim().ToLowerInvariant() : null;
            Channel = IsAuthenticated ? channelName.Trim().ToLowerInvariant() : null;
            IsConnected = false;
            callback?.Invoke(IsAuthenticated);
            if (IsInitialized)
                Connect();
        }

        static void Connect()
        {
            IsConnected = IsAuthenticated;
            Debug.Log(IsConnected ? $"[Twitch] {Username} joined #{Channel}" : "[Twitch] not authenticated: cannot join the chat");
            (IsConnected ? OnTwitchClientJoinedChat : OnTwitchClientFailedToConnect)?.Invoke();
        }

        public static void AddCommandHandler(Action<string, string> handler) => handlers.Add(handler);

        public static void RemoveCommandHandler(Action<string, string> handler) => handlers.Remove(handler);

        public static bool PostChatMessage(string viewer, string message)
        {
            if (!IsConnected || string.IsNullOrEmpty(viewer) || string.IsNullOrWhiteSpace(message))
                return false;
            message = message.Trim();
            Debug.Log($"[Twitch] #{Channel} {viewer}: {message}");
            if (message[0] != '!')
                return false;
            foreach (Action<string, string> handler in handlers.ToArray())
                handler(viewer, message);
            return true;
        }
    }
}
