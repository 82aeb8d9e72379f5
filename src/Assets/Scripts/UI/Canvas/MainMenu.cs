/*
 * Drives the title screen. The single instance publishes itself through a static reference, starts
 * the menu music and a 120 fps target, then sends every menu action through StartMenu as an
 * integer code. StartMenu keeps currentCanvas pointing at the open submenu: opening a submenu
 * enables it through its ICanvas component and hides the main canvas, and MAIN closes whatever
 * currentCanvas holds and shows the main canvas again. Hosting and quitting leave the canvases as
 * they are.
 */
using FMODUnity;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so whichever MainMenu wakes last is the one other scripts reach.
    /// </summary>
    public static MainMenu Instance;

    [SerializeField] private Canvas mainCanvas;
    [SerializeField] private Canvas findCanvas;
    [SerializeField] private Canvas rulesCanvas;
    [SerializeField] private Canvas settingsCanvas;
    [SerializeField] private Canvas customCanvas;
    [SerializeField] private Canvas customCardCanvas;
    [SerializeField] private Canvas creditsCanvas;

    /// <summary>
    /// Starts as mainCanvas. MAIN calls DisableCanvas on whatever this holds, so each submenu case
    /// must store its canvas here before showing it.
    /// </summary>
    private Canvas currentCanvas;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        currentCanvas = mainCanvas;
        AudioManager.instance.PlayMusic(FMODEvent.instance.main_Menu_Music);
        Application.targetFrameRate = 120;
    }
    /// <summary>
    /// If the active scene's name contains "STEAM", hosting goes through a Steam lobby. Any other
    /// scene starts a Mirror host directly.
    /// </summary>
    private void StartHost()
    {
        if (SceneManager.GetActiveScene().name.Contains("STEAM"))
        {
            SteamLobby.instance.HostLobby();
        }
        else
        {
            NetworkManager.singleton.StartHost();
        }
    }


    public void StartMenu(int type)
    {
        // The integer is cast without a range check, so caller values must match MENU_TYPE. A
        // value with no case falls to default and changes nothing.
        MENU_TYPE menuType = (MENU_TYPE)type;

        switch (menuType)
        {
            case MENU_TYPE.MAIN:
                // A canvas without an ICanvas component is left as it was, and only mainCanvas is
                // switched on.
                if (currentCanvas.TryGetComponent(out ICanvas currentCanvasComp))
                {
                    currentCanvasComp.DisableCanvas();
                }
                currentCanvas = mainCanvas;
                mainCanvas.enabled = true;
                break;
            case MENU_TYPE.HOST:
                StartHost();
                break;
            case MENU_TYPE.FIND:
                currentCanvas = findCanvas;
                if (currentCanvas.TryGetComponent(out ICanvas currentCanvasFindComp))
                {
                    currentCanvasFindComp.EnableCanvas();
                }
                mainCanvas.enabled = false;
                // The lobby list is requested each time the find menu opens, and the fade on the
                // canvas group below starts in the same call.
                LobbyListManager.instance.GetListOfLobbies();
                StartCoroutine(findCanvas.GetComponentInChildren<CanvasGroup>().FadeCo(1, 0.2f, 0.5f));
                break;
            case MENU_TYPE.RULES:
                currentCanvas = rulesCanvas;
                if (currentCanvas.TryGetComponent(out ICanvas currentCanvasRulesComp))
                {
                    currentCanvasRulesComp.EnableCanvas();
                }
                mainCanvas.enabled = false;
                break;
            case MENU_TYPE.SETTINGS:
                currentCanvas = settingsCanvas;
                if (currentCanvas.TryGetComponent(out ICanvas currentCanvasSettingsComp))
                {
                    currentCanvasSettingsComp.EnableCanvas();
                }
                mainCanvas.enabled = false;
                break;
            case MENU_TYPE.CUSTOM:
                currentCanvas = customCanvas;
                if (currentCanvas.TryGetComponent(out ICanvas currentCanvasCustomComp))
                {
                    currentCanvasCustomComp.EnableCanvas();
                }
                mainCanvas.enabled = false;
                break;
            case MENU_TYPE.CUSTOM_CARDS:
                currentCanvas = customCardCanvas;
                if (currentCanvas.TryGetComponent(out ICanvas currentCanvasCustomCardsComp))
                {
                    currentCanvasCustomCardsComp.EnableCanvas();
                }
                mainCanvas.enabled = false;
                break;
            case MENU_TYPE.LEAVE:
                Application.Quit();
                break;
            case MENU_TYPE.CREDITS:
                currentCanvas = creditsCanvas;
                if (currentCanvas.TryGetComponent(out ICanvas currentCanvasCreditsComp))
                {
                    currentCanvasCreditsComp.EnableCanvas();
                }
                mainCanvas.enabled = false;
                break;
            default:
                break;
        }

    }

}
