/*
 * Lobby role-selection screen. Local choices (a slot, a random role, ready, start) are forwarded
 * to Player.LocalPlayer. The update methods such as RoleSelected, RoleSelectedTarget,
 * PlayerReadyTarget, UpdatedAllReadyStatus and UpdatePlayerCount redraw the slots, tooltips,
 * counts and the ready and start buttons. occupiedSlot records taken slot indices and decides
 * which slot buttons stay clickable. On the host, SetHostParam loads the base evidence deck, fills
 * the deck dropdown with saved custom decks and reveals the lock and map buttons, and StartGame
 * packages the chosen deck and map.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using Mirror;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using TMPro;

public class SelectRoleUI : MonoBehaviour, ICanvas
{
    private Canvas roleCanvas;
    private CanvasGroup roleCanvasGr;

    private TMP_Text currentReadyText;
    
    /// <summary>
    /// Indices of slots held by players. RoleSelected never adds index 0, so
    /// UpdateAvailableEmplacement never disables slot 0.
    /// </summary>
    [SerializeField, ReadOnly] List<int> occupiedSlot = new List<int>();

    public bool IsFull {get; set;} = false;

    [SerializeField, ReadOnly] private bool allReady;
    
    private int playerInRoom;

    /// <summary>
    /// Valid saved custom decks, in the order they appear in the dropdown after the base-deck
    /// entry; dropdown index i maps to element i - 1.
    /// </summary>
    [SerializeField, ReadOnly] private List<EvidenceDeck> _evidenceDecks = new List<EvidenceDeck>();
    
    /// <summary>
    /// Follows NetworkServer.active at the time SetHostParam runs and stays false until then.
    /// </summary>
    private bool _isHost;
    private bool gameStarted;
    
    private EMAP_TYPE MAP_TYPE;

    /// <summary>
    /// The running start-button slide; it is killed before a new one starts so two moves never
    /// fight over the position.
    /// </summary>
    private Tween startButtonTween;
    
    private Vector3 startButtonInitialPos;


    #region Buttons

    [Header("Start")]
    [SerializeField] private TMP_Text waiting_Text;
    [SerializeField] private TMP_Text letsGoText;

    [SerializeField] private TMP_Text playerReadyCountText;
    [SerializeField] private TMP_Text playerCountText;

    
    [Header("SteamLobby")]
    [SerializeField] private CodeLobby code;
    [SerializeField] private Button lockButton;
    
    [Header("Maps")]
    [SerializeField] private Button mapButton;

    [SerializeField] private TMP_Text baseCourtText;
    [SerializeField] private TMP_Text medievalCourtText;
    [SerializeField] private TMP_Text spaceCourtText;


    [Header("Role")]
    [SerializeField] private List<Transform> playerEmplacements;
    [SerializeField] private Button randomRoleButton;
    
    
    [Header("Ready")]
    [SerializeField, ReadOnly] public bool isReady = false;
    [SerializeField] private CustomButton readyButton;
    [SerializeField] private Sprite baseReadyButtonSprite;

    [Header("Start")]
    [SerializeField] private CustomButton startButton;
    [SerializeField] private Sprite allPlayerReadySprite;
    [SerializeField] private GameObject errorMessage;

    [Header("Cancel")]
    [SerializeField] private CustomButton cancelButton;

    [Header("Count")]
    [SerializeField] private GameObject countHolder;

    [Header("Tooltip")] 
    [SerializeField] private GameObject tooltipJudge;
    [SerializeField] private GameObject tooltipProsecutor;
    [SerializeField] private GameObject tooltipDefense;
    [SerializeField] private GameObject tooltipJurors;
    [SerializeField] private GameObject tooltipWitness;
    [SerializeField] private GameObject tooltipJournalist;
    [SerializeField] private GameObject tooltipBailiff;
    
    [Header("Custom")]
    [SerializeField] private Button customisationButton;
    [SerializeField] private TMP_Dropdown customCardDropdown;
    
    [Header("Jurors")]
    [SerializeField] private CustomButton jurorsCustom;
    
    #endregion

    private void Awake()
    {
        roleCanvas = GetComponent<Canvas>();
        roleCanvasGr = GetComponent<CanvasGroup>();

        customisationButton.onClick.AddListener(GoToCustomisation);
        randomRoleButton.onClick.AddListener(SelectRandomRole);

        // Rest position of the start button, captured once; UpdatedAllReadyStatus slides the
        // button 180 units right of this when everyone is ready.
        startButtonInitialPos = startButton.transform.localPosition;

        mapButton.onClick.AddListener(StartMapSelection);
    }

    /// <summary>
    /// Returns the screen to its unready state. SetReady(false) only sends a request when isReady
    /// is true, and isReady itself is cleared later in PlayerReadyTarget. While it is still true,
    /// UpdateAvailableEmplacement here does nothing, and the slot buttons are refreshed by that
    /// later call.
    /// </summary>
    public void ResetUI()
    {
        ResetTooltips();
        
        startButton.transform.localPosition = startButtonInitialPos;
        
        gameStarted = false;
        readyButton.Interactable = false;
        SetReady(false);
        UpdateJurorCount(0);
        UpdatedAllReadyStatus(false);
        occupiedSlot.Clear();

        UpdateAvailableEmplacement();
    }

    public void SetHostParam()
    {
        _isHost = NetworkServer.active;
        lockButton.gameObject.SetActive(_isHost);
        mapButton.gameObject.SetActive(_isHost);
        customCardDropdown.GetComponent<RoundedDropdown>().Init(_isHost);
        
        if (_isHost)
        {
            // Host only: the base deck comes from the localized BaseDeck JSON in the Proof table
            // and is the default selection, so StartGame sends it unless the dropdown picks a
            // custom deck.
            var localizedDeckText = LocalizationSettings.AssetDatabase.GetLocalizedAsset<TextAsset>("Proof", "BaseDeck");
            baseDeck = JsonConvert.DeserializeObject<EvidenceDeck>(localizedDeckText.text);
            currentSelectedDeck = baseDeck;

            customCardDropdown.onValueChanged.AddListener(OnCustomCardDropdownValueChanged);
            // AddOptions is not awaited, so SetHostParam returns before the saved decks are in the
            // dropdown.
            AddOptions(NetworkServer.active);
        }
    }

    private void Start()
    {
        // Requires SteamLobby.instance to exist when Start runs.
        code.InitCode(SteamLobby.instance.GetLobbyCustomID());
    }

    public void EnableCanvas()
    {
        roleCanvas.enabled = true;
        roleCanvasGr.alpha = 1;
    }

    public void ResetLobbyAccess()
    {
        lockButton.GetComponent<LockLobby>().ResetLobbyAccess();
    }

    /// <summary>
    /// Alpha is put back to 1 after the canvas is disabled, so EnableCanvas can show the screen at
    /// once without a fade-in.
    /// </summary>
    public void DisableCanvas()
    {
        roleCanvasGr.DOFade(0, 0.1f).OnComplete(() =>
        {
            roleCanvas.enabled = false;
            roleCanvasGr.alpha = 1;
        });
    }

    public void StartMapSelection()
    {
        LobbyUI.instance.StartMapSelection();
    }
    
    /// <summary>
    /// All three labels are hidden first so that only the chosen map's label shows. A value outside
    /// the three cases leaves every label hidden and MAP_TYPE unchanged.
    /// </summary>
    public void MapSelected(EMAP_TYPE mapType)
    {
        baseCourtText.gameObject.SetActive(false);
        medievalCourtText.gameObject.SetActive(false);
        spaceCourtText.gameObject.SetActive(false);

        switch (mapType)
        {
            case EMAP_TYPE.BASE_MAP:
                baseCourtText.gameObject.SetActive(true);
                MAP_TYPE = EMAP_TYPE.BASE_MAP;
                break;
            case EMAP_TYPE.MEDIEVAL_MAP:
                medievalCourtText.gameObject.SetActive(true);
                MAP_TYPE = EMAP_TYPE.MEDIEVAL_MAP;
                break;
            case EMAP_TYPE.SPACE_MAP:
                spaceCourtText.gameObject.SetActive(true);
                MAP_TYPE = EMAP_TYPE.SPACE_MAP;
                break;
        }
    }
    
    /// <summary>
    /// allReady is assigned only on the host, in UpdatedAllReadyStatus, so on other peers this
    /// returns at once. The host also waits until every server connection reports ready.
    /// currentSelectedDeck is set only on the host, by SetHostParam and the dropdown handler.
    /// </summary>
    public void StartGame()
    {
        if (!allReady || !AreAllConnectionsReady())
        {
            return;
        }
        
        gameStarted = true;

        GameParams gameParams = new GameParams()
        {
            evidenceDeck = currentSelectedDeck,
            MAP_TYPE = MAP_TYPE    
        };
        
        Player.LocalPlayer.StartGame(gameParams);
    }

    private bool AreAllConnectionsReady()
    {
        // With no connections the loop is skipped and the check passes.
        foreach (var connection in NetworkServer.connections.Values)
        {
            if (!connection.isReady)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sends the request only when the wanted state differs from isReady; isReady is changed not
    /// here but in PlayerReadyTarget.
    /// </summary>
    public void SetReady(bool ready)
    {
        if(isReady == ready)
            return;
        
        Player.LocalPlayer.Ready(ready);
    }

    public void SelectRole(int emplacement)
    {
        Player.LocalPlayer.SelectRole(emplacement);
    }

    public void SelectRandomRole()
    {
        Player.LocalPlayer.SelectRandomRole();
    }

    public void GoToCustomisation()
    {
        // Leaving for customisation withdraws readiness first.
        if(isReady)
            SetReady(false);
        
        LobbyUI.instance.StartCustomisation();
    }

    /// <summary>
    /// Moves the player's UI under the chosen slot and updates occupiedSlot. Example: moving from
    /// slot 3 to slot 5 turns {3} into {3, 5}, then into {5}, before the slot buttons refresh. A
    /// move onto the same index returns early, so nothing is added twice; List.Remove drops only
    /// the first match.
    /// </summary>
    public void RoleSelected(ERole role, ERole prevRole, GameObject playerUI, int emplacementIndex, int oldIndex)
    {
        if(emplacementIndex == oldIndex)
            return;

        var emplacement = playerEmplacements[emplacementIndex];
        
        if (playerUI != null)
        {
            // Local position and scale are reset so the UI sits centred at unit size in the new
            // parent, whatever its previous transform was.
            playerUI.transform.SetParent(emplacement);
            playerUI.transform.localPosition = Vector3.zero;
            playerUI.transform.localScale = Vector3.one;
        }

        if(emplacementIndex != 0)
            occupiedSlot.Add(emplacementIndex);

        if(emplacementIndex != oldIndex)
            occupiedSlot.Remove(oldIndex);

        UpdateAvailableEmplacement();
    }

    /// <summary>
    /// Skipped while ready, because PlayerReadyTarget has disabled every slot and that must not be
    /// undone. Otherwise each slot's CustomButton, found on the slot or a parent, is disabled if
    /// its index is in occupiedSlot and enabled if not.
    /// </summary>
    private void UpdateAvailableEmplacement()
    {
        if(isReady)
            return;

        for (int i = 0; i < playerEmplacements.Count; i++)
        {
            if (occupiedSlot.Contains(i))
            {
                playerEmplacements[i].GetComponentInParent<CustomButton>().Interactable = false;
            }
            else
            {
                playerEmplacements[i].GetComponentInParent<CustomButton>().Interactable = true;
            }
        }
    }

    /// <summary>
    /// Shows only the tooltip for the given role and enables the ready button for any known role.
    /// UNDEFINED disables the ready button, and a value matched by no case leaves it as it was.
    /// </summary>
    public void RoleSelectedTarget(ERole role)
    {
        tooltipJurors.SetActive(false);
        tooltipBailiff.SetActive(false);
        tooltipWitness.SetActive(false);
        tooltipJournalist.SetActive(false);
        tooltipProsecutor.SetActive(false);
        tooltipDefense.SetActive(false);
        tooltipJudge.SetActive(false);

        switch (role)
        {
            case ERole.UNDEFINED:
                readyButton.Interactable = false;
                break;
            case ERole.JUDGE:
                tooltipJudge.SetActive(true);
                readyButton.Interactable = true;
                break;
            case ERole.DEFENSE:
                tooltipDefense.SetActive(true);
                readyButton.Interactable = true;
                break;
            case ERole.PROSECUTOR:
                tooltipProsecutor.SetActive(true);
                readyButton.Interactable = true;
                break;
            case ERole.JURORS:
                tooltipJurors.SetActive(true);
                readyButton.Interactable = true;
                break;
            case ERole.JOURNALIST:
                tooltipJournalist.SetActive(true);
                readyButton.Interactable = true;
                break;
            case ERole.WITNESS:
                tooltipWitness.SetActive(true);
                readyButton.Interactable = true;
                break;
            case ERole.BAILIFF:
                tooltipBailiff.SetActive(true);
                readyButton.Interactable = true;
                break;
        }
    }

    private void ResetTooltips()
    {
        tooltipJurors.SetActive(false);
        tooltipBailiff.SetActive(false);
        tooltipWitness.SetActive(false);
        tooltipJournalist.SetActive(false);
        tooltipProsecutor.SetActive(false);
        tooltipDefense.SetActive(false);
        tooltipJudge.SetActive(false);
    }
    
    /// <summary>
    /// Frees a departing player's slot index and refreshes the slot buttons.
    /// </summary>
    public void PlayerLeaveLobby(int oldIndex)
    {
        occupiedSlot.Remove(oldIndex);
        UpdateAvailableEmplacement();
    }

    public void UpdatePlayerCount(int currentPlayerCount)
    {
        playerInRoom = currentPlayerCount;
        
        // The denominator shown is the player count kept between 3 and 9: two players display "/3"
        // and twelve display "/9".
        int playerCount = Mathf.Clamp(playerInRoom, 3, 9);
        playerCountText.text = string.Format("/{0}", playerCount);

        // Nine or more players mark the room as full and force the lobby lock.
        IsFull = playerInRoom >= 9;

        if (IsFull)
        {
            lockButton.GetComponent<LockLobby>().ForceLockedRoom();
        }
    }

    public void PlayerReadyUpdated(int readyCount)
    {
        playerReadyCountText.text = string.Format("{0}", readyCount);
    }

    /// <summary>
    /// On the host, allReady drives the start button: it is shown, clickable and slid 180 units
    /// right when true, and hidden and slid back to rest when false. Every peer updates the waiting
    /// message, the cancel button sprite and the waiting or go text.
    /// </summary>
    public void UpdatedAllReadyStatus(bool areAllPlayerReady)
    {
        if (_isHost)
        {
            allReady = areAllPlayerReady;

            startButton.gameObject.SetActive(allReady);
            
            float xMod = allReady ? 180 : 0;
        
            // tween        
            if(startButtonTween != null)
                startButtonTween.Kill();
        
            startButton.Interactable = allReady;
            
            startButtonTween = startButton.transform.DOLocalMove(startButtonInitialPos + Vector3.right * xMod, 0.2f).OnComplete(
                () =>
                {
                    startButtonTween = null;
                });
        }
        
        
        
        errorMessage.SetActive(!areAllPlayerReady);
        
        cancelButton.Image.sprite = areAllPlayerReady ? allPlayerReadySprite : baseReadyButtonSprite;
        
        waiting_Text.gameObject.SetActive(!areAllPlayerReady);
        letsGoText.gameObject.SetActive(areAllPlayerReady);
    }

    /// <summary>
    /// Applies the confirmed ready state. Being ready disables every slot button and the juror
    /// button and swaps the ready button for cancel. Un-readying enables all slots, then
    /// UpdateAvailableEmplacement disables the occupied ones again.
    /// </summary>
    public void PlayerReadyTarget(bool ready)
    {
        isReady = ready;
        
        playerEmplacements.ForEach(x =>
        {
            x.GetComponentInParent<CustomButton>().Interactable = !ready;
        });
        
        jurorsCustom.Interactable = !ready;

        readyButton.gameObject.SetActive(!ready);
        cancelButton.gameObject.SetActive(ready);

        UpdateAvailableEmplacement();
    }

    /// <summary>
    /// Fewer than three jurors keeps the juror option open: a count of 2 enables it, and 3 or more
    /// disables it.
    /// </summary>
    public void UpdateJurorCount(int jurorCount)
    {
        if (jurorCount < 3)
        {
            jurorsCustom.Interactable = true;
        }
        else
        {
            jurorsCustom.Interactable = false;
        }
    }

    /// <summary>
    /// Loads saved decks under the CUSTOM_DECKS key, keeps only those flagged isValid and appends
    /// their names after the existing options; a null result adds nothing. The dropdown becomes
    /// interactable only after loading finishes.
    /// </summary>
    private async void AddOptions(bool isHost)
    {
        List<EvidenceDeck> decks = await SaveService.Client.Load<List<EvidenceDeck>>("CUSTOM_DECKS");
        if (decks != null)
        {
            decks.ForEach(x =>
            {
                if (x.isValid)
                {
                    _evidenceDecks.Add(x);
                }
            });
        }

        List<TMP_Dropdown.OptionData> optionDatas = new List<TMP_Dropdown.OptionData>();

        _evidenceDecks.ForEach(x =>
        {
            var option = new TMP_Dropdown.OptionData(x.deckName);
            optionDatas.Add(option);
        });
        
        customCardDropdown.AddOptions(optionDatas);
        customCardDropdown.interactable = true;
    }

    private EvidenceDeck currentSelectedDeck;
    private EvidenceDeck baseDeck;

    /// <summary>
    /// Index 0 is the base deck, and any other index shifts down by one into _evidenceDecks; for
    /// example, index 3 selects _evidenceDecks[2]. The clamp keeps the index inside the list if the
    /// dropdown holds more entries than decks.
    /// </summary>
    private void OnCustomCardDropdownValueChanged(int index)
    {
        if (index == 0)
        {
            currentSelectedDeck = baseDeck;
            return;
        }
        int customIndex = Mathf.Clamp(index - 1, 0, _evidenceDecks.Count - 1);
        currentSelectedDeck = _evidenceDecks[customIndex];
    }
}
