/*
 * Serves as a scene-wide entry point for the lobby screens. Other code reaches it through the
 * static instance, and most calls are passed straight on to the role-selection canvas. It keeps
 * one active ICanvas at a time, disabling the previous one before enabling the next, and starts on
 * the role canvas. Around a game it switches the directional light and lobby music on or off. It
 * passes pause, map choice and leave actions to the pause UI or to the local player.
 */
using Mirror;
using UnityEngine;

public class LobbyUI : MonoBehaviour
{
    /// <summary>
    /// Overwritten by each Awake, so it refers to the last LobbyUI that woke.
    /// </summary>
    public static LobbyUI instance;
    private ICanvas currentCanvas;
    [SerializeField] private Light directionalLight = default;


    [Header("Pause"), SerializeField] private PauseUI pauseUi;
    [Header("Role"), SerializeField] private SelectRoleUI roleCanvas;
    [Header("Map"), SerializeField] private MapSelectionUI mapSelectionUI;
    [Header("Customisation"), SerializeField] private CustomisationMenu customisation;
    [Header("Voice chat"), SerializeField] private Transform voicePlayerUiHolder;

    public Transform VoicePlayerUiHolder => voicePlayerUiHolder;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SwitchCanvas(roleCanvas);
    }

    /// <summary>
    /// The previous canvas, if any, is disabled before the new one is enabled. toCanvas must not be
    /// null, because EnableCanvas is called on it without a check.
    /// </summary>
    private void SwitchCanvas(ICanvas toCanvas)
    {
        if (currentCanvas != null)
        {
            currentCanvas.DisableCanvas();
        }
        currentCanvas = toCanvas;
        currentCanvas.EnableCanvas();
    }

    public void ReloadGame()
    {
        directionalLight.gameObject.SetActive(true);
        AudioManager.instance.PlayMusic(FMODEvent.instance.lobby_Music);

        SwitchCanvas(roleCanvas);
    }

    public void ResetLobbyAccess()
    {
        roleCanvas.ResetLobbyAccess();
    }

    public void SetUpLobby()
    {
        AudioManager.instance.PlayMusic(FMODEvent.instance.lobby_Music);
        NetworkManager.singleton.InitializeLobby();

        roleCanvas.SetHostParam();
    }

    public void BackToRoleUI()
    {
        SwitchCanvas(roleCanvas);
    }

    public void SelectMap(EMAP_TYPE mapType)
    {
        Player.LocalPlayer.SelectMap(mapType);
    }

    public void MapSelected(EMAP_TYPE mapType)
    {
        roleCanvas.MapSelected(mapType);
    }

    /// <summary>
    /// Enables the map canvas directly instead of through SwitchCanvas, so currentCanvas stays
    /// unchanged and the role canvas is not disabled.
    /// </summary>
    public void StartMapSelection()
    {
        mapSelectionUI.EnableCanvas();
    }

    public void GameStarted()
    {
        directionalLight.gameObject.SetActive(false);
        // Clearing currentCanvas means the next SwitchCanvas call, such as from ReloadGame, skips
        // DisableCanvas, because the role canvas is already disabled on the line below.
        currentCanvas = null;
        roleCanvas.DisableCanvas();
    }


    public bool IsFull()
    {
        return roleCanvas.IsFull;
    }

    public void RoleSelected(ERole role, ERole prevRole, GameObject playerUI, int emplacementIndex, int oldIndex)
    {
        roleCanvas.RoleSelected(role, prevRole, playerUI, emplacementIndex, oldIndex);
    }

    public void PlayerLeaveLobby(int oldIndex)
    {
        roleCanvas.PlayerLeaveLobby(oldIndex);
    }

    public void RoleSelectedTarget(ERole role)
    {
        roleCanvas.RoleSelectedTarget(role);
    }

    public void PlayerReadyUpdated(int readyCount)
    {
        roleCanvas.PlayerReadyUpdated(readyCount);
    }

    public void UpdatedAllReadyStatus(bool areAllPlayerReady)
    {
        roleCanvas.UpdatedAllReadyStatus(areAllPlayerReady);
    }

    public void PlayerReadyTarget(bool ready)
    {
        roleCanvas.PlayerReadyTarget(ready);
    }

    public void UpdatePlayerCount(int playerCount)
    {
        roleCanvas.UpdatePlayerCount(playerCount);
    }

    public void UpdateJurorCount(int jurorCount)
    {
        roleCanvas.UpdateJurorCount(jurorCount);
    }

    public void StartCustomisation()
    {
        SwitchCanvas(customisation);
    }

    public void Continue()
    {
        pauseUi.ForceDisablePause();
    }

    public void GoToSettings()
    {
        pauseUi.GoToSettings();
    }

    public void Pause()
    {
        pauseUi.ToggleUi();
    }

    public void LeaveLobby()
    {
        Player.LocalPlayer.LeaveLobby();
    }

    public void ResetUi()
    {
        roleCanvas.ResetUI();
    }
}
