/*
 * Tests the main menu without starting a trial. Menu entries open canvases that are read from
 * MainMenu's private fields. Fake Steam lobbies come from "lobby" commands, and joins are checked
 * through Mirror's client state and the network address. That address is set to the host's Steam
 * id as text. Each test ends by asserting that the engine loop recorded no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using FMODUnity;
using Mirror;
using Steamworks;
using Unity.Services.Authentication;
using UnityEngine;
using Xunit;
using static SceneKit;

// The main menu: its screens, the lobby list, joining, how to play and credits.
public class MenuTests : Play
{
    private static Canvas Canvas(string field) => (Canvas)Get(MainMenu.Instance, field);

    [Fact]
    public void MenuStartsSwitchesScreensAndLeaves()
    {
        // At start the main menu music is the only sound played, and the player is already signed
        // in.
        Assert.Equal("event:/Music/Main_Menu", RuntimeManager.Played.Single());
        Assert.True(AuthenticationService.Instance.IsSignedIn);
        // Each screen replaces the main canvas, and entry 0 brings the main canvas back.
        foreach (var (type, field) in new[] { (MENU_TYPE.FIND, "findCanvas"), (MENU_TYPE.RULES, "rulesCanvas"), (MENU_TYPE.SETTINGS, "settingsCanvas"), (MENU_TYPE.CUSTOM, "customCanvas"), (MENU_TYPE.CREDITS, "creditsCanvas") })
        {
            Type("call MainMenu StartMenu " + (int)type, "wait 0.5");
            Assert.True(Canvas(field).enabled && !Canvas("mainCanvas").enabled, field);
            Type("call MainMenu StartMenu 0", "wait 0.5");
            Assert.True(!Canvas(field).enabled && Canvas("mainCanvas").enabled, field);
        }
        Type("call MainMenu StartMenu 5");
        Assert.True(EngineLoop.QuitRequested);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void FindListsOtherUsersLobbies()
    {
        // Bob's lobby is open and Carl's is locked.
        Type("lobby Bob", "lobby Carl locked", "call MainMenu StartMenu 2", "wait 1");
        var shown = LobbyListManager.instance.listOfLobbies.Select(e => e.GetComponent<LobbyDataEntry>())
            .Select(e => $"{e.lobbyNameText.text} {e.playerLobbyCountText.text} {e.lockImg.color.a} {e.joinButton.gameObject.activeSelf}");
        // Each entry shows name, count, lock alpha and join button. The locked lobby shows its
        // lock and hides its join button.
        Assert.Equal(new[] { "Bob's court 1/9 0 True", "Carl's court 1/9 1 False" }, shown);
        // The second language re-translates the lobby names already listed.
        Type("call TMP_Dropdown:Language set_value 1");
        Assert.Equal("Tribunal de Bob", LobbyListManager.instance.listOfLobbies[0].GetComponent<LobbyDataEntry>().lobbyNameText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void JoinFromTheListByCodeOrByInvite()
    {
        var bob = SteamUsers.Create("Bob").ToString();
        // Only the open lobby has an active join button, so the join connects to Bob's id.
        Type("lobby Bob", "lobby Carl locked", "lobby Dan locked", "call MainMenu StartMenu 2", "wait 1", "call LobbyDataEntry JoinLobby", "wait 1");
        Assert.True(NetworkClient.isConnecting);
        Assert.Equal(bob, NetworkManager.singleton.networkAddress);
        NetworkManager.singleton.StopClient();
        // A second join still works after the client is stopped and the list is reopened.
        Type("wait 6", "call MainMenu StartMenu 2", "wait 1");
        Assert.False(NetworkClient.active);
        Type("call LobbyDataEntry JoinLobby", "wait 1");
        Assert.True(NetworkClient.isConnecting);

        // Locked lobbies can still be joined by code (Carl) and by invite (Dan).
        foreach (var (code, who) in new[] { ("CARL00", "Carl"), ("DAN000", "Dan") })
        {
            NetworkManager.singleton.StopClient();
            if (who == "Carl") Type("call TMP_InputField:CodeField set_text " + code, "call LobbyListManager JoinWithID", "wait 1");
            else Type("invite Dan", "wait 1");
            Assert.Equal(SteamUsers.Create(who).ToString(), NetworkManager.singleton.networkAddress);
            Assert.True(NetworkClient.isConnecting);
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void JoinRefusesBadCodesFullInGameAndLockedLobbies()
    {
        // "CARL0" is one character short of the six-character codes, and the attempt plays the
        // cancel sound.
        Type("lobby Carl locked", "call TMP_InputField:CodeField set_text CARL0", "call LobbyListManager JoinWithID", "wait 1");
        Assert.Equal("event:/UI/Button_Cancel", RuntimeManager.Played.Last());
        // "ZZZZZZ" has the right length.
        Type("call TMP_InputField:CodeField set_text ZZZZZZ", "call LobbyListManager JoinWithID", "wait 1");
        // Each host's lobby gets one of these values. A direct join to any of them must leave the
        // client inactive.
        foreach (var (key, value) in new[] { ("playerCount", "9"), ("inGame", "1"), ("access", "0") })
        {
            var user = SteamUsers.Create("Host of " + key);
            var lobby = Commands.Host("Host of " + key, false);
            SteamUsers.SetLobbyData(user, lobby, key, value);
            SteamLobby.instance.JoinLobby(lobby);
            Type("wait 1");
        }
        Assert.False(NetworkClient.active);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void HostCreatesTheSteamLobbyWithItsData()
    {
        Type("call MainMenu StartMenu 1", "wait 4");
        var lobby = SteamLobby.instance.connectedLobbyId;
        var data = new[] { "HostAdress", "name", "playerCount", "access", "inGame", "showLobby" }.Select(k => SteamMatchmaking.GetLobbyData(lobby, k));
        // The lobby carries the host's Steam id, name, one player, access 0, not in game, and
        // shown.
        Assert.Equal(new[] { SteamUser.GetSteamID().ToString(), "Host", "1", "0", "0", "1" }, data);
        Assert.Matches("^[A-Z0-9]{6}$", SteamMatchmaking.GetLobbyData(lobby, "ID"));
        Assert.True(NetworkServer.active);
        // The host starts on Seat 0.
        Assert.Equal("Seat 0", Player.LocalPlayer.playerUiGo.GetComponent<PlayerLobbyUI>().transform.parent.name);
        Assert.Equal("event:/Music/Lobby", RuntimeManager.Played.Last());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LobbyCodeShowsAndTheLockTogglesUntilTheNinthPlayer()
    {
        Type("call MainMenu StartMenu 1", "wait 4", "call CodeLobby ToggleVisibility");
        var lobby = SteamLobby.instance.connectedLobbyId;
        Assert.Equal(SteamMatchmaking.GetLobbyData(lobby, "ID"), ((TMPro.TMP_Text)Get(UnityEngine.Object.FindAnyObjectByType<CodeLobby>(), "codeText")).text);
        // Each toggle flips access, starting from 0.
        foreach (var access in new[] { "1", "0", "1" })
        {
            Type("call LockLobby ChangeLockStatus");
            Assert.Equal(access, SteamMatchmaking.GetLobbyData(lobby, "access"));
        }
        // Eight joins bring the lobby to nine players. The toggle then plays the cancel sound and
        // access reads 0, not the 1 it held.
        Type(Enumerable.Range(1, 8).Select(i => "join P" + i).Append("call LockLobby ChangeLockStatus").ToArray());
        Assert.Equal("0", SteamMatchmaking.GetLobbyData(lobby, "access"));
        Assert.Equal("event:/UI/Button_Cancel", RuntimeManager.Played.Last());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void HowToPlayPagesCreditsAndLinks()
    {
        var rules = UnityEngine.Object.FindAnyObjectByType<HowToPlayPanel>();
        // The page list is read before the screen opens.
        var pages = (System.Collections.Generic.List<GameObject>)Get(rules, "panels");
        Type("call MainMenu StartMenu 3");
        // The first page hides the quit button.
        Assert.False(rules.quitButton.activeSelf);
        Type("call HowToPlayPanel Next", "call HowToPlayPanel Next");
        // Two Nexts reach the third and last page, where Next hides and Quit and Previous show.
        Assert.Equal(new[] { false, false, true, false, true, true }, pages.Select(p => p.activeSelf).Concat(new[] { rules.nextButton.activeSelf, rules.quitButton.activeSelf, rules.prevButton.activeSelf }));
        Type("call HowToPlayPanel Previous");
        Assert.Equal(new[] { false, true, false }, pages.Select(p => p.activeSelf));
        Type("call HowToPlayPanel Next", "call Button:Quit OnPointerClick", "wait 0.5");
        Assert.True(Canvas("mainCanvas").enabled && !Canvas("rulesCanvas").enabled);
        Type("call MainMenu StartMenu 6", "wait 0.5");
        Assert.True(Canvas("creditsCanvas").enabled);
        var output = new StringWriter();
        // OpenUrl only writes to the console, so output is captured and then given back to the
        // standard output.
        Console.SetOut(output);
        Type("call Intergration:DISCORD OpenUrl");
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("[Application] OpenURL https://chat.community.example/invite", output.ToString());
        Assert.Empty(EngineLoop.Exceptions);
    }
}
