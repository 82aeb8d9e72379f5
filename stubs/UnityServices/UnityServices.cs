// Stands in for Unity Gaming Services (Core and Authentication): initialisation and sign-in with a generated player id; no network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Core
{
    public class RequestFailedException : Exception
    {
        public RequestFailedException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    public static class UnityServices
    {
        static UnityServices()
        {
            EngineLoop.OnReset += () => IsInitialized = false;
        }

        public static bool IsInitialized { get; private set; }

        public static Task InitializeAsync()
        {
            IsInitialized = true;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Authentication
{
    using Unity.Services.Core;

    public class AuthenticationException : RequestFailedException
    {
        public AuthenticationException(int errorCode, string message) : base(errorCode, message)
        {
        }
    }

    public class AuthenticationService
    {
        static readonly Dictionary<string, (string password, string id)> accounts = new Dictionary<string, (string, string)>();
        static AuthenticationService instance;
        static int seed;

        static AuthenticationService()
        {
            EngineLoop.OnReset += () =>
            {
                instance = null;
                accounts.Clear();
                seed = 0;
            };
        }

        public static AuthenticationService Instance => instance ??= new AuthenticationService();

        public bool IsSignedIn => PlayerId != null;
        public string PlayerId { get; private set; }
        public string PlayerName { get; private set; }

        public event Action SignedIn;
        public event Action SignedOut;

        /// <summary>
        /// Each anonymous sign-in gets a fresh id from the next seed. The real service reuses a
        /// cached session token, so the same device signs back in as the same player.
        /// </summary>
        public Task SignInAnonymouslyAsync() => SignIn(NewId());

        public Task SignUpWithUsernamePasswordAsync(string username, string password)
        {
            Check(username, password);
            if (accounts.ContainsKey(username))
                throw new AuthenticationException(10003, "username already exists");
            accounts[username] = (password, NewId());
            return SignIn(accounts[username].id);
        }

        public Task SignInWithUsernamePasswordAsync(string username, string password)
        {
            Check(username, password);
            if (!accounts.TryGetValue(username, out var account) || account.password != password)
                throw new AuthenticationException(10001, "invalid username or password");
            return SignIn(account.id);
        }

        public Task<string> UpdatePlayerNameAsync(string playerName)
        {
            if (!IsSignedIn)
                throw new AuthenticationException(10000, "the player is not signed in");
            if (string.IsNullOrWhiteSpace(playerName) || playerName.Length > 50 || playerName.Any(char.IsWhiteSpace))
                throw new RequestFailedException(400, "invalid player name");
            PlayerName = $"{playerName}#{1000 + PlayerId.Sum(c => c) % 9000}";
            return Task.FromResult(PlayerName);
        }

        public void SignOut()
        {
            PlayerId = PlayerName = null;
            SignedOut?.Invoke();
        }

        /// <summary>
        /// Failures here and in the public methods above throw at call time, before any Task
        /// exists. The real methods are async and report failures through the returned Task, so a
        /// caller that keeps the Task without awaiting it sees the exception only on await.
        /// </summary>
        Task SignIn(string id)
        {
            if (!UnityServices.IsInitialized)
                throw new RequestFailedException(0, "Unity Services are not initialized: call UnityServices.InitializeAsync first");
            if (IsSignedIn)
                throw new AuthenticationException(10000, "the player is already signed in");
            PlayerId = id;
            SignedIn?.Invoke();
            return Task.CompletedTask;
        }

        static string NewId()
        {
            System.Random random = new System.Random(++seed);
            return new string(Enumerable.Range(0, 28).Select(_ => "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"[random.Next(62)]).ToArray());
        }

        static void Check(string username, string password)
        {
            if (username == null || username.Length < 3 || username.Length > 20 || !username.All(c => char.IsLetterOrDigit(c) || ".-@_".Contains(c)))
                throw new AuthenticationException(10002, "invalid username");
            if (password == null || password.Length < 8 || password.Length > 30 || !password.Any(char.IsUpper) || !password.Any(char.IsLower) || !password.Any(char.IsDigit) || password.All(char.IsLetterOrDigit))
                throw new AuthenticationException(10002, "invalid password");
        }
    }
}
