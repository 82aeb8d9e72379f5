// The start: the typed input, one line a command: clicks on buttons, input actions, and the other players' games.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Dissonance;
using Mirror;
using SFB;
using Steamworks;
using TMPro;
using TwitchIntegration;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

/// <summary>
/// Turns one typed line into an action on the running game. The first word picks the command and
/// the words after it are its arguments. Remote games and hosted lobbies are kept by name, so later
/// lines can refer back to them.
/// </summary>
public class Commands
{
    /// <summary>
    /// Join adds an entry and the game's Left event removes it, so leave and as find only games
    /// that have not left yet.
    /// </summary>
    public readonly Dictionary<string, RemoteGame> remotes = new Dictionary<string, RemoteGame>();
    /// <summary>
    /// Holds the lobbies opened by the lobby command, keyed by its name argument; invite looks here
    /// first.
    /// </summary>
    private readonly Dictionary<string, CSteamID> lobbies = new Dictionary<string, CSteamID>();

    public void Run(string line)
    {
        // Empty words are dropped, so several spaces count as one. An empty line leaves no
        // words[0], and a missing argument fails its rest index; both throw before any action
        // runs.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] rest = words.Skip(1).ToArray();
        switch (words[0])
        {
            case "call":
                // rest[0] uses Find's Type:Name syntax and rest[1] is the method name; the
                // remaining words reach Call as strings that it converts.
                Call(Find(rest[0]), rest[1], rest.Skip(2).ToArray());
                break;
            case "press":
                Action(rest[0]).Press();
                break;
            case "release":
                Action(rest[0]).Release();
                break;
            case "value":
                // Three words set a 2D value, two set one float: "value Move 0.5 -1" gives rest
                // ["Move","0.5","-1"], Length 3 > 2, so Move gets (0.5, -1).
                if (rest.Length > 2) Action(rest[0]).SetValue(new Vector2(Number(rest[1]), Number(rest[2])));
                else Action(rest[0]).SetValue(Number(rest[1]));
                break;
            case "mouse":
                Mouse.current.position.Set(new Vector2(Number(rest[0]), Number(rest[1])));
                // A third word presses the left button only if it is "down"; any other word
                // releases it, and with no third word the button keeps its state.
                if (rest.Length > 2) Mouse.current.leftButton.isPressed = rest[2] == "down";
                break;
            case "look":
                Look(Find(rest[0]));
                break;
            case "join":
                Join(rest[0]);
                break;
            case "lobby":
                // A second word "locked" makes Host write access "0", any other gives "1"; hosting
                // the same name again replaces the stored lobby id.
                lobbies[rest[0]] = Host(rest[0], rest.Length > 1 && rest[1] == "locked");
                break;
            case "invite":
                // The invited user is built from the name; the lobby is the one hosted under that
                // same name, else the lobby the host is connected to.
                SteamUsers.InviteLocalUser(SteamUsers.Create(rest[0]), lobbies.TryGetValue(rest[0], out var hosted) ? hosted : SteamLobby.instance.connectedLobbyId);
                break;
            case "leave":
                // Throws KeyNotFoundException for a name never joined or already removed by Left.
                remotes[rest[0]].Leave();
                break;
            case "as":
                var remote = remotes[rest[0]];
                var parts = rest[1].Split('.');
                // "Method" targets the remote's Player; "Type.Method" targets the Player's first
                // component whose exact type name is Type, and First throws when there is none.
                // With more dots, only the first and last parts are used.
                object target = parts.Length > 1 ? remote.Player.GetComponents<Component>().First(c => c.GetType().Name == parts[0]) : remote.Player;
                remote.connection.Run(() => Call(target, parts[^1], rest.Skip(2).ToArray()));
                break;
            case "speak":
                var comms = UnityEngine.Object.FindAnyObjectByType<DissonanceComms>();
                // "host" stands for the comms' local player name; any other word is looked up as a
                // player name.
                comms.FindPlayer(rest[0] == "host" ? comms.LocalPlayerName : rest[0]).Speak(Number(rest[1]));
                break;
            case "chat":
                // The first word is the chatter; the rest are joined with single spaces as the
                // message.
                TwitchManager.PostChatMessage(rest[0], string.Join(" ", rest.Skip(1)));
                break;
            case "file":
                // Words are rejoined with single spaces, so a path holding runs of spaces loses
                // them.
                StandaloneFileBrowser.NextPath = string.Join(" ", rest);
                break;
            case "players":
                // One Describe line per Player, in no set order.
                foreach (var p in UnityEngine.Object.FindObjectsByType<Player>(FindObjectsSortMode.None)) Console.WriteLine(Describe(p));
                break;
            case "screen":
                // Newlines become spaces so each visible text prints as one line.
                foreach (var text in UnityEngine.Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None).Where(Shown)) Console.WriteLine("[Screen] " + text.text.Replace('\n', ' '));
                break;
            case "wait":
                EngineLoop.RunSeconds(Number(rest[0]));
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    // The host's player turns its first-person camera to the object's collider, the cursor locked as when the pointer leaves the UI.
    private static void Look(Component target)
    {
        // The direction runs from the camera to the centre of the first collider under the target;
        // a target with no collider fails on bounds.
        Player.LocalPlayer.Controls.SetCursorVisibility(false);
        var cam = Player.LocalPlayer.CustomPlayerCameraFPS;
        var d = (target.GetComponentInChildren<Collider>().bounds.center - cam.transform.position).normalized;
        // Pan is the yaw from +Z toward +X: d = (1, 0, 0) gives atan2(1, 0) = 90 degrees.
        cam.SetPan(Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg);
        // Tilt is negated, so looking up is negative: d = (0, 0.5, 0.866) gives -asin(0.5) = -30
        // degrees.
        cam.SetTilt(-Mathf.Asin(d.y) * Mathf.Rad2Deg);
    }

    public RemoteGame Join(string name)
    {
        // The constructor joins and connects at once and throws if the server refuses, in which
        // case nothing is stored.
        var remote = new RemoteGame(name);
        remotes[name] = remote;
        remote.Left += () => remotes.Remove(name);
        return remote;
    }

    public static CSteamID Host(string name, bool locked)
    {
        var user = SteamUsers.Create(name);
        // Lobby data goes in as key and value pairs. ID is the upper-cased name padded with '0'
        // and cut to six: "bob" gives "BOB000", "alexandra" gives "ALEXAN".
        var lobby = SteamUsers.HostLobby(user, ELobbyType.k_ELobbyTypePublic, 9, "HostAdress", user.ToString(), "showLobby", "1", "name", name, "playerCount", "1", "access", locked ? "0" : "1", "inGame", "0", "ID", name.ToUpperInvariant().PadRight(6, '0').Substring(0, 6));
        // lobbyID can only be written once the lobby exists, so it is set after HostLobby returns
        // the id.
        SteamUsers.SetLobbyData(user, lobby, "lobbyID", lobby.ToString());
        return lobby;
    }

    // A player as the others see it: name, role and seat, ready, and where its puppet stands.
    public static string Describe(Player p)
    {
        // ui stays null when the player has no lobby UI object, and ready then never shows.
        var ui = p.playerUiGo ? p.playerUiGo.GetComponent<PlayerLobbyUI>() : null;
        // A seat matches only a Puppet_Rig_ transform at the player's position, compared with
        // Unity's tight Vector3 ==; a player standing elsewhere gets no "at" part.
        var seat = UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).FirstOrDefault(t => t.name.StartsWith("Puppet_Rig_") && t.position == p.transform.position);
        // Example: "[Players] bob: JUDGE seat 3, ready, at Puppet_Rig_Judge".
        return $"[Players] {SteamFriends.GetFriendPersonaName(new CSteamID(p.steamID))}: {p.playerRole} seat {p.emplacementIndex}{(ui && ui.isReady ? ", ready" : "")}{(seat ? ", at " + seat.name : "")}";
    }

    // A text the player sees: not empty, under enabled canvases, none of its canvas groups faded out.
    private static bool Shown(TMP_Text text)
    {
        var canvases = text.GetComponentsInParent<Canvas>(true);
        // Parents are searched including inactive ones; a text with no Canvas above it counts as
        // hidden, and so does any CanvasGroup above it at alpha exactly 0.
        return text.enabled && !string.IsNullOrEmpty(text.text) && canvases.Length > 0 && canvases.All(c => c.enabled) && text.GetComponentsInParent<CanvasGroup>(true).All(g => g.alpha > 0);
    }

    /// <summary>
    /// A name InputAction.Find cannot resolve throws instead of returning null.
    /// </summary>
    private static InputAction Action(string name) => InputAction.Find(name) ?? throw new ArgumentException("no enabled action " + name);

    /// <summary>
    /// Invariant culture reads "0.5" with a dot on every locale; other text throws FormatException.
    /// </summary>
    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // "Type", or "Type:Name" (or "Type@Name") for the one whose object is named so or shows that text (`_` for a space).
    private static Component Find(string typeName)
    {
        var parts = typeName.Split(':', '@');
        // A match is an object named n, or one with a child text equal to n, inactive children
        // included.
        bool Named(Component c, string n) => c.name == n || c.GetComponentsInChildren<TMP_Text>(true).Any(t => t.text == n);
        // Types match by exact runtime type name, so a subclass does not match its base.
        // "Button:Play_Game" matches a Button named "Play_Game" or one showing "Play Game".
        var found = UnityEngine.Object.FindObjectsByType<Component>(FindObjectsInactive.Include, FindObjectsSortMode.None).Where(c => c.GetType().Name == parts[0] && (parts.Length == 1 || Named(c, parts[1]) || Named(c, parts[1].Replace('_', ' ')))).ToList();
        // Active and enabled matches come first (components that are not Behaviours count as
        // enabled), then any match; if there is none it throws.
        return found.FirstOrDefault(c => c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled)) ?? found.FirstOrDefault() ?? throw new ArgumentException("no " + typeName);
    }

    public static object Call(object target, string method, params string[] args)
    {
        // A method fits when its required parameters (no default, not PointerEventData) are at
        // most args.Length, and all its parameters are at least args.Length. For
        // OnPointerClick(PointerEventData) with no args, 0 ≤ 0 and 1 ≥ 0, so it fits. Among
        // overloads the first one GetMethods yields wins.
        var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.HasDefaultValue && p.ParameterType != typeof(PointerEventData)) <= args.Length && x.GetParameters().Length >= args.Length)
            ?? throw new ArgumentException($"no {target.GetType().Name}.{method} taking {args.Length} arguments");
        // A pointer event the call leaves out is a left click.
        var values = m.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.ParameterType == typeof(PointerEventData) ? new PointerEventData(EventSystem.current) : p.DefaultValue).ToArray();
        // Void methods return null; an exception thrown inside the method arrives wrapped in
        // TargetInvocationException.
        return m.Invoke(target, values);
    }

    private static object Convert(string s, Type type)
    {
        // Enum names match ignoring case; numeric text also parses, which is how CmdSetHostStatus
        // gets its value.
        if (type.IsEnum) return Enum.Parse(type, s, true);
        // Arguments cannot hold spaces after the split, so '_' stands in for a space.
        if (type == typeof(string)) return s.Replace('_', ' ');
        if (type == typeof(bool)) return bool.Parse(s);
        // Numbers and other IConvertible types parse with invariant culture; any other type
        // throws.
        return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }
}

// Another player's game: joins the host's Steam lobby and connects to its server, then sends what that game's own code sends.
public class RemoteGame
{
    public readonly string name;
    public readonly CSteamID user;
    /// <summary>
    /// The server's connection for this game; Player is read from its identity.
    /// </summary>
    public readonly NetworkConnectionToClient connection;
    public event Action Left;

    public RemoteGame(string name)
    {
        this.name = name;
        user = SteamUsers.Create(name);
        // The remote joins the lobby the host is connected to, so the host must have joined or
        // hosted one first.
        SteamUsers.JoinLobby(user, SteamLobby.instance.connectedLobbyId);
        // The Steam id text is the connection address; a null result throws before any handler is
        // attached.
        connection = NetworkServer.ConnectRemote(user.ToString()) ?? throw new InvalidOperationException("the server refused " + name);
        // Received is hooked before the join call below, so messages sent in reply to it are seen.
        connection.onReceived += Received;
        UnityEngine.Object.FindAnyObjectByType<DissonanceComms>().PlayerJoined(name);
        connection.Run(() =>
        {
            Commands.Call(Player, "JoinLobby", user.m_SteamID.ToString());
            Player.SetDissonancePlayerID(user.m_SteamID, name);
        });
    }

    /// <summary>
    /// Null while the connection has no identity.
    /// </summary>
    public Player Player => connection.identity ? connection.identity.GetComponent<Player>() : null;

    private void Received(Received r)
    {
        if (r.message is SceneMessage scene && scene.sceneOperation == SceneOperation.LoadAdditive)
        {
            // An additive scene load makes this game mark its player ready.
            Later(() => Commands.Call(Player, "SetPlayerReady"));
        }
        else if (r.message is SpawnMessage spawn && spawn.isOwner && !spawn.isLocalPlayer && NetworkServer.spawned.TryGetValue(spawn.netId, out var identity) && identity.TryGetComponent(out PlayerLobbyUI ui))
        {
            // An object owned by this remote, other than its own player, that carries a
            // PlayerLobbyUI gets not-host status. The enum is sent as its number in text, which
            // Convert parses back.
            Later(() => Commands.Call(ui, "CmdSetHostStatus", ((int)global::Host.IsNotHost).ToString()));
        }
        else if (r.name == "isKicked" && r.target == Player && (bool)r.args[0])
        {
            // Kicks are acted on only when the flag is true and the target is this remote's own
            // Player.
            Later(() => Commands.Call(Player, "CmdLeaveLobby"));
        }
        else if (r.name == "TargetLeaveLobby")
        {
            Later(Leave);
        }
        else if (r.name == "gameStarted" && (bool)r.args[0])
        {
            // As its Player.InitializePlayer does: the lobby's ready button reset, then its role's start.
            Later(() =>
            {
                // Applies to every role; the proofs and hammer steps depend on the role.
                Commands.Call(Player, "Ready", "false");
                // Runs only when Player.PlayerAttorney is set; the role goes as its enum name and
                // is converted back by Call.
                if (Player.PlayerAttorney) Commands.Call(Player.PlayerAttorney, "CmdSelectProofs", Player.playerRole.ToString());
                if (Player.playerRole == ERole.JUDGE) Commands.Call(Player.GetComponent<PlayerJudge>(), "CmdSpawnHammer");
            });
        }
    }

    private void Later(Action action)
    {
        void Once()
        {
            // Unhooks itself first, so it runs at most once, even if the action throws.
            EngineLoop.OnPreUpdate -= Once;
            // Skipped after a disconnect, such as one done by Leave before the next pre-update.
            if (connection.isConnected) connection.Run(action);
        }
        EngineLoop.OnPreUpdate += Once;
    }

    public void Leave()
    {
        // Steam lobby first, then voice and network; Left comes last, so handlers see a fully left
        // game.
        SteamUsers.LeaveLobby(user, SteamLobby.instance.connectedLobbyId);
        UnityEngine.Object.FindAnyObjectByType<DissonanceComms>()?.PlayerLeft(name);
        connection.Disconnect();
        Left?.Invoke();
    }
}
