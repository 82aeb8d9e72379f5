/*
 * Pause overlay made of a button canvas, a settings canvas and a voice canvas. isPaused records
 * whether ToggleUi last opened or closed it. The continue button calls ForceDisablePause, which
 * closes the overlay and clears the flag so the next toggle opens it again. Settings replace the
 * button view while open, and BackFromSettings hands the button view back.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : MonoBehaviour, ICanvas
{
    private Canvas pauseCanvas;
    [SerializeField] private Canvas buttonCanvas;
    [SerializeField] private Canvas settingsCanvas;
    [SerializeField] private Canvas voiceCanvas;

    [SerializeField] private Button continueButton;
    [SerializeField] private Button settingButton;
    [SerializeField] private Button leaveButton;

    bool isPaused;
    ICanvas settingsICanvas;



    private void Awake()
    {
        pauseCanvas = GetComponent<Canvas>();
        // The settings canvas must carry an ICanvas component, because DisableCanvas, GoToSettings
        // and BackFromSettings all call through this reference.
        settingsICanvas = settingsCanvas.GetComponent<ICanvas>();

        continueButton.onClick.AddListener(ForceDisablePause);
        settingButton.onClick.AddListener(GoToSettings);
        leaveButton.onClick.AddListener(LeaveLobby);
    }
    public void ForceDisablePause()
    {
        isPaused = false;
        DisableCanvas();
    }
    public void ToggleUi()
    {
        isPaused = !isPaused;
        if (isPaused)
        {
            EnableCanvas();
            return;
        }
        DisableCanvas();
    }

    public void EnableCanvas()
    {
        buttonCanvas.enabled = true;
        pauseCanvas.enabled = true;
        voiceCanvas.enabled = true;
        // Opening always starts on the button view. Here settings is hidden by switching its
        // Canvas off directly, while closing goes through its ICanvas.
        settingsCanvas.enabled = false;
    }

    public void DisableCanvas()
    {
        pauseCanvas.enabled = false;
        voiceCanvas.enabled = false;
        buttonCanvas.enabled = false;
        settingsICanvas.DisableCanvas();
    }

    public void GoToSettings()
    {
        settingsICanvas.EnableCanvas();
        buttonCanvas.enabled = false;
    }

    public void BackFromSettings()
    {
        settingsICanvas.DisableCanvas();
        buttonCanvas.enabled = true;
    }

    public void LeaveLobby()
    {
        LobbyUI.instance.LeaveLobby();
    }


}
