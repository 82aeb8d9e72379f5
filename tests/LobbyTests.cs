/*
 * Tests the lobby from the host's side. The host opens it from the main menu and remote players
 * join with typed commands. Seat and role choices, ready flags, the map and deck are then read
 * back from SelectRoleUI's private fields and the players' lobby objects. The later tests also
 * cover the trial's start, kicking, pausing and leaving. Each test except the start refusal ends
 * by asserting that the engine loop recorded no exceptions.
 */
using System.Linq;
using Mirror;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneKit;

// The lobby: hosting, seats and ready, map and deck, the start of the trial, kick, pause and leave.
public class LobbyTests : Trial
{
    private void Host(params string[] players)
    {
        // Menu entry 1 hosts, and the four-second wait comes before anyone joins.
        Type("call MainMenu StartMenu 1", "wait 4");
        foreach (var p in players) Type("join " + p);
    }

    /// <summary>
    /// Looked up on every use, because the test changes scenes.
    /// </summary>
    private static SelectRoleUI Roles => Object.FindAnyObjectByType<SelectRoleUI>();

    /// <summary>
    /// Reads a component field of SelectRoleUI by name and checks its object's own active flag.
    /// </summary>
    private static bool Shown(string field) => ((Component)Get(Roles, field)).gameObject.activeSelf;

    /// <summary>
    /// A player's seat is the name of the object that holds their lobby card.
    /// </summary>
    private string Seat(string name) => Of(name).playerUiGo.transform.parent.name;

    private static CustomButton SeatButton(int i) => Roles.GetComponentsInChildren<CustomButton>().First(b => b.name == "Seat " + i);

    [Fact]
    public void J6_seats_and_ready_show_the_host_the_start_button()
    {
        Host("Alice", "Bob");
        // Keeps the free color of seat 9 to compare with once it is empty again.
        var freeSeat = SeatButton(9).Image.color;
        // Alice asks for the seat the host just took and stays on Seat 0.
        Type("call SelectRoleUI SelectRole 1", "as Alice SelectRole 1");
        Assert.Equal(("Seat 1", "Seat 0"), (Seat("host"), Seat("Alice")));
        // Seat 9 gives the jurors' role. A random role puts Bob on seats 2 to 8, and his role must
        // match that seat's.
        Type("as Alice SelectRole 9", "as Bob SelectRandomRole");
        Assert.Equal((ERole.JURORS, "Seat 9"), (Of("Alice").playerRole, Seat("Alice")));
        var bobSeat = Of("Bob").emplacementIndex;
        Assert.True(bobSeat is > 1 and < 9, "random seat " + bobSeat);
        Assert.Equal(LobbyManager.instance.GetRoleWithLobbyIndex(bobSeat), Of("Bob").playerRole);
        // Seat 9's button stops being interactable while Alice sits there, and it gets its free
        // color back once she moves.
        Assert.False(SeatButton(9).Interactable);
        Type("as Bob SelectRole 3", "as Alice SelectRole 2");
        Assert.Equal(freeSeat, SeatButton(9).Image.color);
        Type("call SelectRoleUI SetReady true", "as Alice Ready true");
        // The start button shows only while all three players are ready, and one player unreadying
        // hides it again.
        Assert.False(Shown("startButton"));
        Type("as Bob Ready true");
        Assert.True(Shown("startButton"));
        Type("as Bob Ready false");
        Assert.False(Shown("startButton"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J7_the_host_picks_the_map_and_a_custom_deck_for_everyone()
    {
        // Of the two saved decks, only the valid one, Office, joins the dropdown after the base
        // deck.
        SaveService.Client.Save("CUSTOM_DECKS", new[] { new EvidenceDeck { deckName = "Office", isValid = true, proofs = new ProofStruct[1] }, new EvidenceDeck { deckName = "Draft" } });
        Host("Alice");
        Type("call SelectRoleUI StartMapSelection", "call MapSelector:MEDIEVAL_MAP OnSelectMap", "call TMP_Dropdown:Deck set_value 1");
        Assert.True(Shown("medievalCourtText"));
        Assert.False(Shown("baseCourtText"));
        Assert.Equal(new[] { "Base deck", "Office" }, ((TMP_Dropdown)Get(Roles, "customCardDropdown")).options.Select(o => o.text));
        Assert.Equal("Office", ((EvidenceDeck)Get(Roles, "currentSelectedDeck")).deckName);
        var aliceReceived = input.remotes["Alice"].connection.received;
        // Alice receives the chosen map and deck name from the host.
        Assert.Contains(aliceReceived, r => r.name == "MAP_TYPE" && (EMAP_TYPE)r.args[0] == EMAP_TYPE.MEDIEVAL_MAP);
        Assert.Contains(aliceReceived, r => r.name == "selectedDeckName" && (string)r.args[0] == "Office");
        Type("call TMP_Dropdown:Deck set_value 0");
        // Going back to entry 0 selects the base deck, whose proof list is filled.
        Assert.NotEmpty(((EvidenceDeck)Get(Roles, "currentSelectedDeck")).proofs);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J8_the_host_starts_and_every_player_begins_the_trial_in_the_chosen_court()
    {
        Host("Alice", "Bob");
        // Judge (3), prosecutor (1) and defense (2) all ready, on the space map, then the start
        // and an eight-second wait.
        Type("call SelectRoleUI SelectRole 3", "as Alice SelectRole 1", "as Bob SelectRole 2", "call SelectRoleUI SetReady true", "as Alice Ready true", "as Bob Ready true",
            "call SelectRoleUI StartMapSelection", "call MapSelector:SPACE_MAP OnSelectMap", "call SelectRoleUI StartGame", "wait 8");
        Assert.True(SceneManager.GetSceneByName("[MAP] Sci-fi Court").isLoaded);
        var gm = GameManager.instance;
        Assert.True(gm.gameStarted && gm.netId != 0);
        // The trial lists its players in the order judge, prosecutor, defense.
        Assert.Equal(new[] { ERole.JUDGE, ERole.PROSECUTOR, ERole.DEFENSE }, gm.rolesInTrial.Select(p => p.playerRole));
        Assert.All(gm.stats, s => Assert.NotEmpty(s.stats));
        Assert.True(Of("host").PlayerJudge.enabled && Of("host").Stunner.enabled && Of("Alice").PlayerAttorney.enabled && Of("Bob").PlayerAttorney.enabled);
        // The host is moved to the judge puppet's position.
        Assert.Equal(GameObject.Find("Puppet_Rig_Judge").transform.position, Of("host").transform.position);
        Assert.True(((Canvas)Get(GameUI.instance, "waitingProcCanvas")).enabled);
        Assert.False(Roles.GetComponent<Canvas>().enabled);
        Assert.All(input.remotes.Values, r => Assert.Contains(r.connection.received, m => m.name == "gameStarted"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void Start_is_refused_until_all_are_ready_with_the_main_seats()
    {
        Host("Alice", "Bob");
        // Seat 3, the judge's seat in J8, stays empty while everyone is ready.
        Type("call SelectRoleUI SelectRole 1", "as Alice SelectRole 2", "as Bob SelectRole 8", "call SelectRoleUI SetReady true", "as Alice Ready true", "as Bob Ready true");
        Type("call SelectRoleUI StartGame", "wait 3");
        // The refused start loads no court scene on top.
        Assert.Equal(1, SceneManager.sceneCount);
    }

    [Fact]
    public void J9_kick_pause_and_leave()
    {
        Host("Alice", "Bob");
        // Alice takes seat 2 and the host kicks her, which frees the seat.
        Type("as Alice SelectRole 2", "call PlayerLobbyUI:Alice KickLobbyMember", "wait 0.1");
        var lobby = SteamLobby.instance.connectedLobbyId;
        Assert.Equal(2, LobbyManager.instance.CurrentPlayerCount);
        // The Steam lobby drops her too, which leaves two members.
        Assert.Equal(2, SteamMatchmaking.GetNumLobbyMembers(lobby));
        Assert.True(SeatButton(2).Interactable);
        var pause = Object.FindAnyObjectByType<PauseUI>().GetComponent<Canvas>();
        // Pause toggles on each press and release.
        Type("press Pause", "release Pause");
        Assert.True(pause.enabled);
        Type("press Pause", "release Pause");
        Assert.False(pause.enabled);
        Type("call PauseUI LeaveLobby", "wait 4");
        Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
        Assert.False(NetworkServer.active);
        // After the host leaves, only Bob is left in the Steam lobby.
        Assert.Equal(1, SteamMatchmaking.GetNumLobbyMembers(lobby));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
