/*
 * Runs one courtroom match over Mirror, with the server holding the state and clients reacting
 * through SyncVar hooks and ClientRpc calls. The host calls InitGameManager once: it loads the
 * localized stat and witness JSON, draws two different witnesses, fills the synced players and
 * rolesInTrial collections and builds a per-player GameStats list, then sets gameStarted so client
 * hooks initialise every player. During play, server-side calls such as ManageSpeech, UseProof,
 * GiveBlame, CallWitness and ArticlePublished change turn and stun state and bump named counters
 * in the stats list, which they find by role. Update, on the server only, adds to the match
 * duration, adds time to the current speaker's stat and about once a second sends Twitch vote
 * tallies to clients. At the end, SetStats followed by SelectHighlight flags the best value for
 * each stat and picks at most three highlights.
 */
using Mirror;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using TwitchIntegration;
using Newtonsoft.Json;
using UnityEngine.Localization.Settings;

/// <summary>
/// Scene singleton reached through the static instance field; SyncVar and sync collection changes
/// are made on the server and replicated, and their hooks drive GameUI on clients.
/// </summary>
public class GameManager : NetworkBehaviour
{
    /// <summary>
    /// Maps each Player to its role; most methods look up players by iterating these keys and
    /// comparing roles.
    /// </summary>
    public readonly SyncDictionary<Player, ERole> players = new SyncDictionary<Player, ERole>();
    /// <summary>
    /// One PlayerData per connection; UpdatedGameState checks it for WITNESS and BAILIFF entries to
    /// decide whether to start the witness bot and whether to keep the Dog.
    /// </summary>
    public readonly SyncList<PlayerData> rolesInTrial = new SyncList<PlayerData>();
    /// <summary>
    /// Not synchronised, so it is filled only where InitGameManager ran. Lookups take the first
    /// GameStats with a matching role, so when roles repeat only Stat_JurorVoteCount tells entries
    /// apart, by emplacementIndex.
    /// </summary>
    public readonly List<GameStats> stats = new List<GameStats>();

    /// <summary>
    /// Grows only on the server in Update and is replicated; Stat_PublishedAllArticleTime copies it
    /// into a stat.
    /// </summary>
    [SyncVar]
    private float _gameDuration;
    public float GameDuration => _gameDuration;

    /// <summary>
    /// Match-wide count of proofs used; reaching 5 triggers MiddleTrial.
    /// </summary>
    private int usedProofCount;
    public int UsedProofCount => usedProofCount;

    [Header("Game")]
    [SyncVar(hook = nameof(UpdatedGameState))][ReadOnly]
    public bool gameStarted = false;
    /// <summary>
    /// Set by SendAccusation; the hook pushes the full sentence into the charges UI.
    /// </summary>
    [SerializeField][SyncVar(hook = nameof(UpdatedAccusation))][ReadOnly]
    private string accusation;
    /// <summary>
    /// Deck indices already dealt in any SelectProofs call, so no card goes to two players.
    /// </summary>
    private List<int> usedIndex = new List<int>();
    /// <summary>
    /// Template stats from the localized "Stats" asset; each player gets copies, and SetStats walks
    /// these names to flag the best values.
    /// </summary>
    private List<Stat> _availableStats = new List<Stat>();
    [SerializeField] [SyncVar(hook = nameof(UpdatedMapType))] [ReadOnly] private EMAP_TYPE MAP_TYPE;

    [Header("Proofs")]
    [SerializeField] private int proofAmount = 10;
    [SerializeField] private int maxUsedProofAmount = 10;

    [Header("Twitch")]
    bool isUpdatingValue = false;
    bool twitchPollActive = false;
    /// <summary>
    /// Seconds between tally broadcasts; UpdateTwitchData resets the elapsed counter below after
    /// each send.
    /// </summary>
    private float delayDataUpdate = 1f;
    float elapsedTimeSinceDataUpdated = 0f;
    /// <summary>
    /// Poll and verdict votes keyed by viewer name, so each viewer counts once and a second vote
    /// replaces the first.
    /// </summary>
    private SyncDictionary<string, bool> twitchPollDic = new SyncDictionary<string, bool>();
    private SyncDictionary<string, bool> twitchVerdicDic = new SyncDictionary<string, bool>();
    [SyncVar(hook = nameof(UpdatedTwitchConnection))]
    int IsConnectedToTwitch = -1; // -1 NOT INITIALIZED // 0 NOT CONNECTED // 1 CONNECTED

    /// <summary>
    /// Both the uninitialised and the not-connected states hide the Twitch UI; the poll
    /// interactable is looked up in the scene each time this runs.
    /// </summary>
    private void UpdatedTwitchConnection(int oldValue, int newValue)
    {
        if (newValue <= 0)
        {
            // Disable Twitch UIs if new value is no connection or not initialized
            var twitchUI = FindAnyObjectByType<TwitchPollIInteractable>();
            twitchUI.gameObject.SetActive(false);
            GameUI.instance.DisableTwitchUIs();
        }
    }


    [Header("Witness")]
    [SerializeField] private List<string> witnessReferences;

    /// <summary>
    /// All witnesses loaded from the localized asset; witnessUsedIndex keeps the two draws apart.
    /// </summary>
    List<Witness> witnessesData = new List<Witness>();
    List<int> witnessUsedIndex = new List<int>();

    /// <summary>
    /// Set once in InitGameManager; each hook hands its side's witness to GameUI.InitWitness.
    /// </summary>
    [SyncVar(hook = nameof(UpdatedWitnessProc))] private WitnessGameData witnessDataProc;
    [SyncVar(hook = nameof(UpdatedWitnessDef))] private WitnessGameData witnessDataDef;
    /// <summary>
    /// Side that currently has the witness on the stand, or UNDEFINED; CallWitness toggles it.
    /// </summary>
    [SerializeField][ReadOnly] private ERole witnessCalled;
    /// <summary>
    /// Found and started only on clients whose rolesInTrial has no WITNESS entry.
    /// </summary>
    private WitnessBot witnessBot;
    /// <summary>
    /// Positions of the chosen witnesses in witnessesData and witnessReferences.
    /// </summary>
    int procWitness_Index;
    int defWitness_Index;

    [Header("Journalist")]
    [SerializeField][ReadOnly] private int publishedArticleCount;

    /// <summary>
    /// Keeps the middle-of-trial RPC to one send per match.
    /// </summary>
    private bool isMiddleTrial;
    /// <summary>
    /// Role whose turn is running, or UNDEFINED for none; Update adds play time to it and
    /// ManageSpeech and GiveBlame change it.
    /// </summary>
    private ERole turnRole;

    public static GameManager instance;
    private void Awake()
    {
        // Last instance to wake becomes the one other scripts reach.
        instance = this;
    }

    private void Update()
    {
        // Only the server adds time; clients read the duration through the SyncVar.
        if (!isServer)
            return;

        _gameDuration += Time.deltaTime;

        // Runs every server frame but sends tallies only once the delay has passed.
        UpdateTwitchData();

        // Update time stat of player that has it turn to play
        if (turnRole == ERole.UNDEFINED)
            return;

        // The speaker's "stat_00" grows by frame time, for example 60 frames of 0.016 s add about
        // 0.96 s; a missing player or stat changes nothing.
        var statPlayer = stats.FirstOrDefault(x => x.playerData.role == turnRole);
        var statTotalPlayTime = statPlayer?.stats.FirstOrDefault(x => x.name == "stat_00");
        if (statTotalPlayTime != null)
            statTotalPlayTime.value += Time.deltaTime;
    }

    /// <summary>
    /// Keeps the UI map in step with the synced map type.
    /// </summary>
    private void UpdatedMapType(EMAP_TYPE oldMap, EMAP_TYPE newMap) { GameUI.instance.SetMapType(newMap); }

    private void UpdatedGameState(bool old, bool newValue)
    {
        if (newValue)
        {
            // Initialize all players when the scene and the game data are loaded
            var roleForWitness = rolesInTrial.FirstOrDefault(x => x.playerRole == ERole.WITNESS);
            var roleForBailiff = rolesInTrial.FirstOrDefault(x => x.playerRole == ERole.BAILIFF);

            // No human witness, so the scene's bot witness, even if inactive, is started when
            // present.
            if (roleForWitness == null)
            {
                witnessBot = FindAnyObjectByType<WitnessBot>(FindObjectsInactive.Include);
                if (witnessBot != null)
                    witnessBot.StartWitnessBot();
            }

            // No bailiff in the trial, so the Dog object is hidden.
            if (roleForBailiff == null)
                FindAnyObjectByType<Dog>().gameObject.SetActive(false);

            // Runs on every peer where the hook fires, after the synced players dictionary is
            // available.
            foreach (Player player in players.Keys)
                player.InitializePlayer();
        }
    }

    //called by host
    public void InitGameManager(Dictionary<NetworkConnectionToClient, ERole> conns, GameParams gameParams)
    {
        MAP_TYPE = gameParams.MAP_TYPE;
        // CPU-free deck for this match; SelectProofs and GetContentIndex read its proofs array.
        _deckToUse = gameParams.evidenceDeck;

        // Initialize stats from default list
        var defaultStats = JsonConvert.DeserializeObject<List<Stat>>(LocalizationSettings.AssetDatabase.GetLocalizedAsset<TextAsset>("Stats", "Stats").text);
        // The localized JSON becomes the template stat list copied for each player below.
        _availableStats.AddRange(defaultStats);

        // Initialize witness
        var witnesses = JsonConvert.DeserializeObject<List<Witness>>(LocalizationSettings.AssetDatabase.GetLocalizedAsset<TextAsset>("Witnesses", "Witnesses").text);
        witnessesData.AddRange(witnesses);

        // Two draws from GetWitness can never return the same index, so prosecution and defence
        // get different witnesses; the list needs at least two entries.
        var procWitness = GetWitness(out procWitness_Index);
        // Convert to net struct
        witnessDataProc = new WitnessGameData(procWitness.witnessName, witnessReferences[procWitness_Index]);
        var defWitness = GetWitness(out defWitness_Index);
        // Convert to net struct
        witnessDataDef = new WitnessGameData(defWitness.witnessName, witnessReferences[defWitness_Index]);

        // Sets the Twitch connection SyncVar before the match is flagged as started.
        InitTwitch();

        //Initialize player data
        foreach (NetworkConnectionToClient conn in conns.Keys)
        {
            var player = conn.identity.GetComponent<Player>();
            // Display name comes from the Steam persona of the player's steamID and is used in
            // both the stats and the synced PlayerData.
            string name = SteamFriends.GetFriendPersonaName(new CSteamID(player.steamID));

            GameStats gameStats = new GameStats()
            {
                playerData = new StatPlayerData()
                {
                    pName = name,
                    role = player.playerRole,
                    emplacementIndex = player.emplacementIndex
                }
            };

            // A template stat is copied when its roles include this player's role or its roles
            // list is empty; for example a stat with roles [JURORS] goes only to jurors, one with
            // [] to everyone.
            _availableStats.ForEach(x =>
            {
                if (x.roles.Contains(gameStats.playerData.role) || x.roles.Count == 0)
                {
                    Stat stat = new Stat(x.name, x.defaultCardContent, x.isDefault, x.roles, x.interestRanges, x.spriteFileName, x.is_count);
                    gameStats.AddStat(stat);
                }
            });

            stats.Add(gameStats);

            players.Add(player, conns[conn]);

            PlayerData playerData = new PlayerData(name, conns[conn], player.emplacementIndex);
            rolesInTrial.Add(playerData);
        }

        // Set last, after players and rolesInTrial are filled, because the hook reads both.
        gameStarted = true;
    }

    /// <summary>
    /// Deals proofAmount fresh copies of deck cards; because of usedIndex, no card repeats within
    /// one hand or across hands.
    /// </summary>
    public void SelectProofs(NetworkConnectionToClient conn, ERole playerRole, out List<ProofStruct> proofsPlayer)
    {
        proofsPlayer = new List<ProofStruct>();

        for (int i = 0; i < proofAmount; i++)
        {
            int id = GetContentIndex();
            ProofStruct selectedCard = _deckToUse.proofs[id];

            ProofStruct proof = new ProofStruct(selectedCard.content, selectedCard.tagline, selectedCard.cardType);

            proofsPlayer.Add(proof);
        }
    }

    /// <summary>
    /// Retries at random until it finds an index not yet in usedIndex. Over the whole match, the
    /// number of draws must stay below the deck length, because once every index is used no choice
    /// can pass the check.
    /// </summary>
    int GetContentIndex()
    {
        int choice = Random.Range(0, _deckToUse.proofs.Length);

        // Content already picked, re-launch method
        if (usedIndex.Contains(choice))
            return GetContentIndex();

        usedIndex.Add(choice);
        
        return choice;
    }

    /// <summary>
    /// Same retry scheme as GetContentIndex over witnessesData, with its own used list.
    /// </summary>
    Witness GetWitness(out int index)
    {
        index = Random.Range(0, witnessesData.Count);

        // Content already picked, re-launch method
        if (witnessUsedIndex.Contains(index))
            return GetWitness(out index);

        witnessUsedIndex.Add(index);

        return witnessesData[index];
    }

    /// <summary>
    /// Set from GameParams in InitGameManager before any cards are dealt.
    /// </summary>
    private EvidenceDeck _deckToUse;
    /// <summary>
    /// Toggles the named role's turn and ends everyone else's. For example, a PROSECUTOR call while
    /// it is idle gives it the turn and sets turnRole; a second call takes the turn away and sets
    /// turnRole to UNDEFINED. Players without a PlayerAttorney are ignored.
    /// </summary>
    public void ManageSpeech(ERole role)
    {
        foreach (var player in players.Keys)
        {
            if (player.PlayerAttorney == null)
                continue;

            if (players[player] == role)
            {
                //Attorney turn state
                if (player.PlayerStun.stunData.stunCounter != 0)
                {
                    player.isMuted = false;
                    player.PlayerStun.StopStun();
                }

                player.PlayerAttorney.myTurn = !player.PlayerAttorney.myTurn;

                // The turn was switched off, so no one holds it.
                if (!player.PlayerAttorney.myTurn)
                    role = ERole.UNDEFINED;
            }
            else
                player.PlayerAttorney.myTurn = false;
        }

        turnRole = role;
    }

    public void EndGame()
    {
        // Only the role map is cleared; the stats list stays for SetStats and SelectHighlight.
        players.Clear();
    }

    /// <summary>
    /// Credits every player holding the role with a proof use and adds one to the match-wide count.
    /// </summary>
    public void UseProof(ERole playerRole)
    {
        foreach (var player in players.Keys)
        {
            if (players[player] == playerRole)
            {
                Stat_EvidencePlayed(playerRole);

                player.PlayerAttorney.usedProofCount++;
            }
        }

        usedProofCount++; 

        // From the fifth proof on, MiddleTrial is called each time, but its flag lets only the
        // first call through.
        if (usedProofCount >= 5)
        {
            MiddleTrial();     
        }
    }

    void MiddleTrial()
    {
        if (isMiddleTrial)
            return;

        isMiddleTrial = true;

        RpcMiddleTrial();
    }

    [ClientRpc]
    void RpcMiddleTrial()
    {
        // Clients switch music once the trial reaches its middle.
        GameUI.instance.SelectMusic(false);
    }

    /// <summary>
    /// Stuns only the player matching both role and seat. If that player held the turn, the turn
    /// ends first, and stun counters for the stunned and the stunner are updated before the stun is
    /// applied.
    /// </summary>
    public void GiveBlame(ERole role, int emplacementIndex, bool loaded, ESTUN_TYPE stunType, ERole stunner)
    {
        foreach (Player player in players.Keys)
        {
            if (players[player] == role)
            {
                if (player.emplacementIndex == emplacementIndex)
                {
                    if (player.PlayerAttorney != null)
                    {
                        if (player.PlayerAttorney.myTurn)
                        {
                            player.PlayerAttorney.myTurn = false;
                            turnRole = ERole.UNDEFINED;
                        }
                    }

                    //==|| START OF STATS ||========================================

                    // player who was stunned
                    Stat_PlayerStunnedCount(role);
                    Stat_StunnedCountJournalist(role);
                    Stat_StunnedCountBailiff(role);

                    // player who gaven stun
                    Stat_StunGivenCountGlobal(stunner);
                    Stat_StunGivenCountBailiff(stunner);

                    //==|| END OF STATS ||========================================


                    player.PlayerStun.prevStunType = player.PlayerStun.stunData.stunType;

                    // The stun type selects the stun routine and its bailiff counter; the
                    // Mattraque counter checks that the stunner is the bailiff, while the Menotte
                    // and Wand counters take no stunner and credit the bailiff's entry in every
                    // case.
                    switch (stunType)
                    {
                        case ESTUN_TYPE.ACTION:
                            Stat_MenotteStunCountBailiff();

                            player.PlayerStun.Stun_Action(player, stunType, stunner);
                            break;

                        case ESTUN_TYPE.ACTION_SPEECH_TIMED:
                            Stat_MattraqueStunCountBailiff(stunner);

                            player.PlayerStun.Stun_ActionSpeech_Timed(player, loaded, stunType, stunner);
                            break;

                        case ESTUN_TYPE.ACTION_SPEECH_NOT_TIMED:
                            Stat_WandStunCountBailiff();

                            player.PlayerStun.Stun_ActionSpeech_NotTimed(player, stunType, stunner);
                            break;
                    }
                }
            }
        }
    }

    public void SendAccusation(string defendant, string charges)
    {
        // The SyncVar change sends the combined sentence to clients through UpdatedAccusation.
        accusation = defendant + " is accused of " + charges;
    }

    private void UpdatedAccusation(string old, string newValue) { GameUI.instance.UpdateChargesUI(newValue); }

    #region STATS

    /// <summary>
    /// Each stat method follows this pattern: first GameStats with the role, then the stat with the
    /// given name, and a missing player or stat leaves everything as is.
    /// </summary>
    public void Stat_PlayerStunnedCount(ERole role)
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == role)?.stats.FirstOrDefault(x => x.name == "stat_01");
        if(stat != null)
            stat.value += 1;
    }

    public void Stat_StunGivenCountGlobal(ERole localPlayerRole)
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == localPlayerRole)?.stats.FirstOrDefault(x => x.name == "stat_02");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_EmoteCasted(ERole localPlayerPlayerRole)
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == localPlayerPlayerRole)?.stats.FirstOrDefault(x => x.name == "stat_18");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_ProjectileUsed(ERole localPlayerPlayerRole)
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == localPlayerPlayerRole)?.stats.FirstOrDefault(x => x.name == "stat_04");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_AskedWitness(ERole localPlayerPlayerRole)
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == localPlayerPlayerRole)?.stats.FirstOrDefault(x => x.name == "stat_05");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_WitnessToStand()
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.WITNESS)?.stats.FirstOrDefault(x => x.name == "stat_06");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_PublishedArticle()
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.JOURNALIST)?.stats.FirstOrDefault(x => x.name == "stat_07");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_PublishedAllArticleTime()
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.JOURNALIST)?.stats.FirstOrDefault(x => x.name == "stat_07_01");
        // Overwrites the value with the current match time instead of counting.
        if (stat != null)
            stat.value = _gameDuration;
    }

    public void Stat_StunnedCountJournalist(ERole role)
    {
        // Counts only when the stunned player is the journalist.
        if(role != ERole.JOURNALIST)
            return;

        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.JOURNALIST)?.stats.FirstOrDefault(x => x.name == "stat_09");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_JurorVoteCount(int emplacementIndex)
    {
        // Jurors share a role, so the seat index picks the right juror.
        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.JURORS && x.playerData.emplacementIndex == emplacementIndex)?.stats.FirstOrDefault(x => x.name == "stat_08");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_StunnedCountBailiff(ERole role)
    {
        // Counts only when the stunned player is the bailiff.
        if(role != ERole.BAILIFF)
            return;

        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.BAILIFF)?.stats.FirstOrDefault(x => x.name == "stat_10");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_StunGivenCountBailiff(ERole stunnerRole)
    {
        if(stunnerRole != ERole.BAILIFF)
            return;

        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.BAILIFF)?.stats.FirstOrDefault(x => x.name == "stat_13");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_WandStunCountBailiff()
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.BAILIFF)?.stats.FirstOrDefault(x => x.name == "stat_11");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_MattraqueStunCountBailiff(ERole stunnerRole)
    {
        if (stunnerRole != ERole.BAILIFF)
            return;

        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.BAILIFF)?.stats.FirstOrDefault(x => x.name == "stat_12");
        if (stat != null)
            stat.value += 1;
    }


    public void Stat_MenotteStunCountBailiff()
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == ERole.BAILIFF)?.stats.FirstOrDefault(x => x.name == "stat_14");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_EvidencePlayed(ERole localPlayerPlayerRole)
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == localPlayerPlayerRole)?.stats.FirstOrDefault(x => x.name == "stat_15");
        if (stat != null)
            stat.value += 1;
    }

    public void Stat_NoteLenght(ERole localPlayerPlayerRole, int noteLenght)
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == localPlayerPlayerRole)?.stats.FirstOrDefault(x => x.name == "stat_16");
        // Keeps the latest length passed in, not a running total.
        if (stat != null)
            stat.value = noteLenght;
    }

    public void Stat_BoardOpenCount(ERole localPlayerPlayerRole)
    {
        var stat = stats.FirstOrDefault(x => x.playerData.role == localPlayerPlayerRole)?.stats.FirstOrDefault(x => x.name == "stat_17");
        if (stat != null)
            stat.value += 1;
    }

    /// <summary>
    /// Ranges are set on every stat first, then each template stat name is checked for the highest
    /// value across players.
    /// </summary>
    public void SetStats()
    {
        stats.ForEach(x => 
        {
            x.stats.ForEach(s =>
            {
                s.SetStatRange();
            });
        });

        _availableStats.ForEach(x =>
        {
            SetHighestStat(x.name);
        });
    }

    /// <summary>
    /// Folds over players keeping the one with the larger value; players without the stat are
    /// skipped, and a tie keeps the later player, for example values 3, 5, 5 flag the third. If no
    /// one has the stat, nothing is flagged; an empty stats list makes Aggregate throw.
    /// </summary>
    private void SetHighestStat(string name)
    {
        var bestPlayerStats = stats.Aggregate((x, y) =>
        {
            var statX = x.stats.FirstOrDefault(stat => stat.name == name);
            var statY = y.stats.FirstOrDefault(stat => stat.name == name);
            if (statX == null) return y;
            if (statY == null) return x;
            return statX.value > statY.value ? x : y;
        });

        var stat = bestPlayerStats.stats.FirstOrDefault(x => x.name == name);
        if (stat != null)
            stat.higher = true;
    }

    public List<Highlight> SelectHighlight()
    {
        //Choose stats for Max three highlight per player
        List<Highlight> preselectedStats = new List<Highlight>();

        stats.ForEach(x => //for each player
        {
            x.stats.ForEach(y =>//for each stats
            {
                // A stat qualifies when it hit at least one range, or when it is a default stat
                // and the highest for its name.
                if (y.hitRanges.Count > 0 || (y.higher && y.isDefault))//Stats that need to be displayed
                {
                    Highlight highlight = new Highlight()
                    {
                        playerData = x.playerData,
                        stat = y
                    };

                    // Only one highlight per stat name survives; a later player replaces the kept
                    // one on a coin flip.
                    var existingHighlight = preselectedStats.FirstOrDefault(a => a.stat.name == y.name);

                    if (existingHighlight != null) // There is a Highlight with already the same stat
                    {
                        float randomNum = Random.Range(0f,1f);

                        if (randomNum > .5f) // There is less than half a chance to replace the current preselected Highlight
                        {
                            preselectedStats.Remove(existingHighlight);
                            preselectedStats.Add(highlight);
                        }
                    }
                    else // no stat with the same name
                    {
                        preselectedStats.Add(highlight);
                    }
                }
            });
        });

        // The cap is three highlights in total across all players; for example 5 preselected means
        // 2 are removed at random.
        int statToSuppressed = preselectedStats.Count - 3;

        if (statToSuppressed <= 0)
            return preselectedStats;

        for (int i = 0; i < statToSuppressed; i++)
        {
            int randomIndex = Random.Range(0, preselectedStats.Count);
            preselectedStats.RemoveAt(randomIndex);
        }

        return preselectedStats;
    }

    #endregion

    #region TWITCH

    [ClientRpc]
    private void RpcTwitchPollDataUpdated()
    {
        if (!GameUI.instance)
            return;

        isUpdatingValue = true;
        // Total equals the number of distinct voters, since each viewer holds one entry.
        int totalVoteNumber = twitchPollDic.Count;
        float yesCount = twitchPollDic.Values.Count(x => x == true);
        float noCount = twitchPollDic.Values.Count(x => x == false);

        GameUI.instance.SetTwitchPollData(totalVoteNumber, yesCount, noCount);
        isUpdatingValue = false;
    }

    [ClientRpc]
    private void RpcTwitchVerdictDataUpdated()
    {
        if (!GameUI.instance)
            return;

        isUpdatingValue = true;
        int totalVoteNumber = twitchVerdicDic.Count;
        float yesCount = twitchVerdicDic.Count(x => x.Value == true);
        float noCount = twitchVerdicDic.Count(x => x.Value == false);

        GameUI.instance.SetTwitchVerdictData(totalVoteNumber, yesCount, noCount);
        isUpdatingValue = false;
    }

    private void UpdateTwitchData()
    {
        // Tallies are sent only when the Twitch manager is authenticated, initialised and
        // connected.
        if (!TwitchManager.IsAuthenticated || !TwitchManager.IsInitialized || !TwitchManager.IsConnected)
            return;

        elapsedTimeSinceDataUpdated += Time.deltaTime;
        if (elapsedTimeSinceDataUpdated > delayDataUpdate)
        {
            // Verdict tallies go out on every tick, poll tallies only while a poll is open.
            if(twitchPollActive)
                RpcTwitchPollDataUpdated();
            RpcTwitchVerdictDataUpdated();
            elapsedTimeSinceDataUpdated = 0f;
        }
    }

    public void ChangeTwitchPollStatus(bool active)
    {
        twitchPollActive = active;
        // Clears votes on both open and close, so each poll starts from zero.
        twitchPollDic.Clear();
    }

    private void InitTwitch() 
    {
        if (!isServer)
            return;

        bool isTwitchManagerConnected = TwitchManager.IsAuthenticated && TwitchManager.IsInitialized && TwitchManager.IsConnected;
        var twitchConnection = FindAnyObjectByType<TwitchConnection>();

        bool isFinallyConnected = false;
        if(twitchConnection != null)
            isFinallyConnected = twitchConnection.IsOn;

        // 1 needs both a ready Twitch manager and a TwitchConnection in the scene that is on;
        // anything else, including no such object, gives 0.
        IsConnectedToTwitch = isTwitchManagerConnected && isFinallyConnected ? 1 : 0; 
    }

    public void TwitchPollVote(string userName, bool vote)
    {
        if (!isServer)
            return;

        // Votes while no poll is open are dropped.
        if (!twitchPollActive)
            return;

        if (isUpdatingValue)
            return;

        // A first vote adds an entry; a later one overwrites the viewer's choice.
        if (!twitchPollDic.ContainsKey(userName))
            TwitchPollAddVote(userName, vote);
        else
            TwitchPollModifyVote(userName, vote);
    }

    private void TwitchPollAddVote(string userName, bool vote)
    {
        twitchPollDic.Add(userName, vote);
    }

    private void TwitchPollModifyVote(string userName, bool vote)
    {
        twitchPollDic[userName] = vote;
    }

    // Start from Twitch chat message directly: Verdict Poll in Journalist UI
    public void TwitchVerdictVote(string userName, bool vote)
    {
        if (!isServer)
            return;

        if (isUpdatingValue)
            return;

        // Unlike the poll, verdict votes are taken whether or not a poll is open.
        if (!twitchVerdicDic.ContainsKey(userName))
            TwitchVerdictAddVote(userName, vote);
        else
            TwitchVerdictModifyVote(userName, vote);
    }

    private void TwitchVerdictAddVote(string userName, bool vote)
    {
        twitchVerdicDic.Add(userName, vote);
    }

    private void TwitchVerdictModifyVote(string userName, bool vote)
    {
        twitchVerdicDic[userName] = vote;
    }
    #endregion

    #region WITNESS

    private void UpdatedWitnessProc(WitnessGameData oldValue, WitnessGameData newValue)
    { 
        // Sends the prosecution witness to the UI on each client.
        GameUI.instance.InitWitness(ERole.PROSECUTOR, newValue.witnessName, newValue.witness_ref);
    }

    private void UpdatedWitnessDef(WitnessGameData oldValue, WitnessGameData newValue)
    {
        // Sends the defence witness to the UI on each client.
        GameUI.instance.InitWitness(ERole.DEFENSE, newValue.witnessName, newValue.witness_ref);
    }

    #region RPCs

    /// <summary>
    /// Calling with the role that already has the witness dismisses it, and any other role calls it
    /// up; for example DEFENSE twice leaves UNDEFINED.
    /// </summary>
    public void CallWitness(ERole role)
    {
        if (witnessCalled == role)
        {
            witnessCalled = ERole.UNDEFINED;
        }
        else
        {
            witnessCalled = role;
        }

        // With no human witness, the bot is driven on clients and no stand stat is counted.
        if (!players.Values.Contains(ERole.WITNESS))
        {
            RpcCallWitnessBot(witnessCalled);
            return;
        }

        if (witnessCalled != ERole.UNDEFINED)
        {
            Stat_WitnessToStand();
        }

        Player witnessPlayer = null;
        for (int i = 0; i < players.Count; i++)
        {
            var player = players.ElementAt(i);

            if (player.Value == ERole.WITNESS)
            {
                witnessPlayer = player.Key;
                break;
            }
        }

        // A witness called to the stand has active stuns cancelled first.
        if (witnessCalled != ERole.UNDEFINED)
        {
            witnessPlayer.PlayerStun.CancelActiveStuns();
        }

        RpcCallWitness(witnessCalled, witnessPlayer);
    }

    [ClientRpc]
    private void RpcCallWitness(ERole role, Player witnessPlayer)
    {
        if (witnessPlayer == null)
            return;

        WitnessGameData data = null;

        // UNDEFINED sends null data, PROSECUTOR the prosecution witness, and any other role the
        // defence witness.
        switch (role) 
        {
            case ERole.UNDEFINED:
                break;

            case ERole.PROSECUTOR:
                data = witnessDataProc;
                break;

            default:
                data = witnessDataDef;
                break;
        }

        witnessPlayer.PlayerWitness.WitnessCalled(role, data);
    }

    [ClientRpc]
    private void RpcCallWitnessBot(ERole role)
    {
        WitnessGameData data = null;

        switch (role)
        {
            case ERole.UNDEFINED:
                break;

            case ERole.PROSECUTOR:
                data = witnessDataProc;
                break;

            default:
                data = witnessDataDef;
                break;
        }

        // Uses the witnessBot field, which only UpdatedGameState sets on that client.
        witnessBot.WitnessBotCalled(role, data);
    }

    #endregion

    #endregion

    #region JOURNALIST

    /// <summary>
    /// Each call adds one article; from the third on, every publish rewrites the time stat, so for
    /// example a fourth publish at 600 s stores 600.
    /// </summary>
    public void ArticlePublished()
    {
        publishedArticleCount++;
        Stat_PublishedArticle();
        if (publishedArticleCount >= 3)
            Stat_PublishedAllArticleTime();
    }
    #endregion
}
