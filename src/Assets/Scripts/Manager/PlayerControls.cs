/*
 * Routes the local player's keyboard, mouse and voice input to gameplay, UI and voice-chat
 * systems. Awake builds the input actions and applies any saved rebinds. OnStartClient, for the
 * local player only, wires each action to a handler that forwards to the local Player, GameUI,
 * LobbyUI or the voice trigger, then leaves the Player map disabled until EnablePlayerControls is
 * called. Every frame, Update checks whether the mouse is over UI. When that changes, it raises a
 * private event that toggles cursor lock and camera control. It also blocks world hover, interact
 * and use while the pointer is over UI.
 */
using DG.Tweening;
using Dissonance;
using Mirror;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class PlayerControls : NetworkBehaviour
{

    /// <summary>
    /// Found in the scene during Awake; PTT writes its isMicOn flag directly.
    /// </summary>
    VoiceBroadcastTrigger voiceBroadcastTrigger;
    /// <summary>
    /// Replaced by a fresh instance in Awake, so any serialized value is discarded.
    /// </summary>
    [SerializeField] InputSystem_Actions playerAction;
    /// <summary>
    /// Subscribed only for the local player, so on other instances Update's Invoke has no handlers.
    /// </summary>
    private event Action<bool> onPointerOverUIStatusChanged;

    public InputSystem_Actions PlayerAction => playerAction;
    /// <summary>
    /// Last known over-UI state; Update raises the event only when the live value differs, so
    /// handlers run once per transition.
    /// </summary>
    private bool pointerOverUI = false;

    private void Awake()
    {
        playerAction = new InputSystem_Actions();
        voiceBroadcastTrigger = FindAnyObjectByType<VoiceBroadcastTrigger>();

        // Saved binding overrides are stored as JSON under the "rebinds" key; an empty or missing
        // value leaves the default bindings in place.
        string rebinds = PlayerPrefs.GetString("rebinds");
        if (!string.IsNullOrEmpty(rebinds))
        {
            playerAction.LoadBindingOverridesFromJson(rebinds);
        }
    }
    /// <summary>
    /// Over UI, shows a confined cursor and turns camera control off; leaving UI hides and locks
    /// the cursor and turns it back on. The TPS camera is only reached when the FPS camera is
    /// non-null, because the FPS null check returns first.
    /// </summary>
    void OnPointerOverUIStatusChanged(bool overUI)
    {
        if(overUI)
        {
            SetCursorVisibility(true);
            if(Player.LocalPlayer.CustomPlayerCameraFPS == null) return;
            Player.LocalPlayer.CustomPlayerCameraFPS.ManageCameraControls(false);
            if (Player.LocalPlayer.CustomPlayerCameraTPS == null) return;
            Player.LocalPlayer.CustomPlayerCameraTPS.ManageCameraControls(false);
        }
        else
        {
            SetCursorVisibility(false);
            if (Player.LocalPlayer.CustomPlayerCameraFPS == null) return;
            Player.LocalPlayer.CustomPlayerCameraFPS.ManageCameraControls(true);
            if (Player.LocalPlayer.CustomPlayerCameraTPS == null) return;
            Player.LocalPlayer.CustomPlayerCameraTPS.ManageCameraControls(true);
        }
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        // Remote copies of this player never subscribe, so input only drives the owning client.
        if (!isLocalPlayer) return;

        onPointerOverUIStatusChanged += OnPointerOverUIStatusChanged;

        playerAction.Voice.PTT.started += PTT;
        playerAction.Voice.PTT.canceled += PTT;
        // Voice and UI maps are enabled right away, so push-to-talk and pause work even while
        // gameplay controls are off.
        playerAction.Voice.Enable();

        playerAction.UI.Pause.started += Pause;
        playerAction.UI.Enable();

        playerAction.Player.Interact.started += Interact;
        playerAction.Player.Use.started += UseObject;
        playerAction.Player.Use.canceled += UseObjectCanceled;
        playerAction.Player.Cancel.started += CancelInteraction;
        playerAction.Player.Select.performed += Select;
        playerAction.Player.Zoom.performed += Zoom;
        playerAction.Player.Zoom.canceled += UnZoom;
        playerAction.Player.Emote.performed += ShowEmote;
        playerAction.Player.Emote.canceled += HideEmote;
        playerAction.Player.CancelEmote.performed += CancelEmote;
        playerAction.Player.ShowBoard.started += ShowBoard;
        playerAction.Player.ShowBoard.canceled += ShowBoard;
        playerAction.Player.Show.started += ShowObject;
        playerAction.Player.Show.canceled += ShowObject;
        // EmoteN binds to CastEmote(N-1), e.g. Emote1 casts index 0 and Emote10 casts index 9.
        playerAction.Player.Emote1.performed += CastEmote0;
        playerAction.Player.Emote2.performed += CastEmote1;
        playerAction.Player.Emote3.performed += CastEmote2;
        playerAction.Player.Emote4.performed += CastEmote3;
        playerAction.Player.Emote5.performed += CastEmote4;
        playerAction.Player.Emote6.performed += CastEmote5;
        playerAction.Player.Emote7.performed += CastEmote6;
        playerAction.Player.Emote8.performed += CastEmote7;
        playerAction.Player.Emote9.performed += CastEmote8;
        playerAction.Player.Emote10.performed += CastEmote9;

        // Gameplay input stays off until EnablePlayerControls runs.
        playerAction.Player.Disable();
    }

    private void Start()
    {
        if (!isLocalPlayer) return;

        // Disables the Player map again here for the local player.
        playerAction.Player.Disable();
    }

    void OnDisable()
    {
        // Unsubscribes every handler OnStartClient attached, so re-enabling this component or
        // starting the client again does not register duplicates.
        if (!isLocalPlayer) return;

        playerAction.Voice.PTT.started -= PTT;
        playerAction.Voice.PTT.canceled -= PTT;

        playerAction.UI.Pause.started -= Pause;

        onPointerOverUIStatusChanged -= OnPointerOverUIStatusChanged;
        playerAction.Player.Interact.started -= Interact;
        playerAction.Player.Use.started -= UseObject;
        playerAction.Player.Use.canceled -= UseObjectCanceled;
        playerAction.Player.Cancel.started -= CancelInteraction;
        playerAction.Player.Select.performed -= Select;
        playerAction.Player.Zoom.performed -= Zoom;
        playerAction.Player.Zoom.canceled -= UnZoom;
        playerAction.Player.Emote.performed -= ShowEmote;
        playerAction.Player.Emote.canceled -= HideEmote;
        playerAction.Player.CancelEmote.performed -= CancelEmote;
        playerAction.Player.ShowBoard.started -= ShowBoard;
        playerAction.Player.ShowBoard.canceled -= ShowBoard;
        playerAction.Player.Show.started -= ShowObject;
        playerAction.Player.Show.canceled -= ShowObject;
        playerAction.Player.Emote1.performed -= CastEmote0;
        playerAction.Player.Emote2.performed -= CastEmote1;
        playerAction.Player.Emote3.performed -= CastEmote2;
        playerAction.Player.Emote4.performed -= CastEmote3;
        playerAction.Player.Emote5.performed -= CastEmote4;
        playerAction.Player.Emote6.performed -= CastEmote5;
        playerAction.Player.Emote7.performed -= CastEmote6;
        playerAction.Player.Emote8.performed -= CastEmote7;
        playerAction.Player.Emote9.performed -= CastEmote8;
        playerAction.Player.Emote10.performed -= CastEmote9;


        playerAction.Player.Disable();
    }

    public override void OnStopClient()
    {
        base.OnStopClient();
        if (!isLocalPlayer) return;

        // Disables every map in the asset, including Voice and UI, and leaves the cursor visible
        // once the client stops.
        playerAction.Disable();
        Cursor.visible = true;
    }

    public void SetCursorVisibility(bool visible)
    {
        Cursor.visible = visible;
        // A visible cursor is confined to the window; a hidden one is locked, which is what free
        // camera look expects.
        Cursor.lockState = visible ? CursorLockMode.Confined : CursorLockMode.Locked;
    }

    public static bool IsMouseOverUi
    {
        get
        {
            if (EventSystem.current == null) return false;
            // Asks the InputSystemUIInputModule for the last UI raycast under the mouse device;
            // the cast assumes that module is the active one.
            RaycastResult raycastResult = ((InputSystemUIInputModule)EventSystem.current.currentInputModule).GetLastRaycastResult(Mouse.current.deviceId);
            // Counts as over UI only when something was hit and that object is on layer 5.
            return raycastResult.gameObject != null && raycastResult.gameObject.layer == 5;
        }
    }

    public void Update()
    {
        bool overUI = IsMouseOverUi;
        if(overUI != pointerOverUI)
        {
            onPointerOverUIStatusChanged?.Invoke(overUI);
            pointerOverUI = overUI;
        }
        // Hover highlighting runs only while gameplay controls are enabled and the pointer is off
        // UI.
        if (playerAction.Player.enabled)
        {
            if (pointerOverUI) return;
            Player.LocalPlayer.PlayerInteraction.HoverInteractable();
        }
    }

    #region Player
    void Pause(InputAction.CallbackContext callbackContext)
    {
        LobbyUI.instance.Pause();
    }

    private void PTT(InputAction.CallbackContext context)
    {
        // The action's started phase gives true (mic on) and its canceled phase gives false, so
        // the mic stays on only while the key is held.
        bool push = !context.canceled;
        voiceBroadcastTrigger.isMicOn = push;
    }

    public Vector3 GetScreenCenterPosition()
    {
        // Casts a ray through the viewport centre (0.5, 0.5) and returns the point 3 units along
        // it.
        return Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)).GetPoint(3f);
    }

    public Ray GetRayFromScreenCenterPosition(bool isPointerInteraction = false)
    {
        // Treats the Look action's Vector2 as a screen pixel position, e.g. (960, 540) on a
        // 1920x1080 screen becomes viewport (0.5, 0.5).
        Vector3 pointerViewportPosition = Camera.main.ScreenToViewportPoint(playerAction.Player.Look.ReadValue<Vector2>());
        // Without pointer interaction the ray always goes through the screen centre, whatever the
        // pointer position.
        Vector3 viewportPosition = (isPointerInteraction) ? pointerViewportPosition : new Vector3(0.5f, 0.5f, 0f);
        return Camera.main.ViewportPointToRay(viewportPosition);
    }

    public void Select(InputAction.CallbackContext callbackContext)
    {
        // Only the vertical scroll component is used, clamped to [-1, 1], so a raw scroll of 120
        // becomes 1 and -240 becomes -1.
        float verticalScroll = Mathf.Clamp(playerAction.Player.Select.ReadValue<Vector2>().y, -1f, +1f);
        Player.LocalPlayer.PlayerInteraction.Select(verticalScroll);
    }

    public void Interact(InputAction.CallbackContext callbackContext)
    {
        // Clicks meant for UI are not passed on as world interactions.
        if(pointerOverUI) return;
        Player.LocalPlayer.PlayerInteraction.Interact();
    }

    void ShowObject(InputAction.CallbackContext callbackContext)
    {
        if (!isLocalPlayer) return;

        // Started gives true and canceled gives false, so the object is shown only while the key
        // is held.
        bool show = !callbackContext.canceled;
        Player.LocalPlayer.PlayerInteraction.ShowObject(show);
    }

    public void ShowBoard(InputAction.CallbackContext callbackContext)
    {
        // Shows the board while the key is held and hides it on release.
        bool show = !callbackContext.canceled;
        GameUI.instance.ShowBoard(show);
    }

    public void Ask(InputAction.CallbackContext callbackContext)
    {
        Player.LocalPlayer.SpecEmote.Ask();
    }

    void UseObject(InputAction.CallbackContext callbackContext)
    {
        // Only the press is blocked over UI; UseObjectCanceled is not gated, so a release always
        // reaches PlayerInteraction.
        if(pointerOverUI) return;
        Player.LocalPlayer.PlayerInteraction.UseObject();
    }
    void UseObjectCanceled(InputAction.CallbackContext callbackContext)
    {
        Player.LocalPlayer.PlayerInteraction.UseCanceled();
    }

    public void Zoom(InputAction.CallbackContext callbackContext)
    {
        // Zoom starts only when no interaction is in progress, and Interact is disabled so it
        // cannot fire while zoomed.
        if(Player.LocalPlayer.PlayerInteraction.currentInteraction == null)
        {
            playerAction.Player.Interact.Disable();
            Player.LocalPlayer.CustomPlayerCameraFPS.StartZoom();
        }
    }
    public void UnZoom(InputAction.CallbackContext callbackContext)
    {
        // Interact is re-enabled only if a zoom actually started, so a zoom refused during an
        // interaction leaves Interact untouched.
        if(Player.LocalPlayer.CustomPlayerCameraFPS.Zoomed)
        {
            Player.LocalPlayer.CustomPlayerCameraFPS.StopZoom();
            playerAction.Player.Interact.Enable();
        }
    }

    void CancelInteraction(InputAction.CallbackContext callbackContext)
    {
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
    }

    #endregion

    public void EnablePlayerControls()
    {
        playerAction.Player.Enable();
    }

    public void DisableControls()
    {
        playerAction.Player.Disable();
    }

    public void DisableControlsExceptCamera()
    {
        // Turns off the whole Player map, then turns ShowBoard back on by itself so the board can
        // still be held open.
        playerAction.Player.Disable();
        playerAction.Player.ShowBoard.Enable();
    }

    /// <summary>
    /// true disables, and false enables, the emote wheel action and all ten direct cast actions.
    /// </summary>
    public void DisableEmote(bool disable)
    {
        if (disable)
        {
            playerAction.Player.Emote.Disable();
            playerAction.Player.Emote1.Disable();
            playerAction.Player.Emote2.Disable();
            playerAction.Player.Emote3.Disable();
            playerAction.Player.Emote4.Disable();
            playerAction.Player.Emote5.Disable();
            playerAction.Player.Emote6.Disable();
            playerAction.Player.Emote7.Disable();
            playerAction.Player.Emote8.Disable();
            playerAction.Player.Emote9.Disable();
            playerAction.Player.Emote10.Disable();
        }
        else
        {
            playerAction.Player.Emote.Enable();
            playerAction.Player.Emote1.Enable();
            playerAction.Player.Emote2.Enable();
            playerAction.Player.Emote3.Enable();
            playerAction.Player.Emote4.Enable();
            playerAction.Player.Emote5.Enable();
            playerAction.Player.Emote6.Enable();
            playerAction.Player.Emote7.Enable();
            playerAction.Player.Emote8.Enable();
            playerAction.Player.Emote9.Enable();
            playerAction.Player.Emote10.Enable();
        }
    }

    void ShowEmote(InputAction.CallbackContext callbackContext)
    {
        // Performed opens the emote display and canceled (HideEmote) closes it, so it stays open
        // while the key is held.
        GameUI.instance.ShowEmote(true);
    }

    void HideEmote(InputAction.CallbackContext callbackContext)
    {
        GameUI.instance.ShowEmote(false);
    }

    void CancelEmote(InputAction.CallbackContext callbackContext)
    {
        // Cancelling is a no-op unless the local player is currently in an emote.
        if(Player.LocalPlayer.PlayerEmote.InEmote)
        {
            Player.LocalPlayer.PlayerEmote.CancelEmote();
        }
    }

    // Cast emote
    void CastEmote0(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(0);
    void CastEmote1(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(1);
    void CastEmote2(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(2);
    void CastEmote3(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(3);
    void CastEmote4(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(4);
    void CastEmote5(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(5);
    void CastEmote6(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(6);
    void CastEmote7(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(7);
    void CastEmote8(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(8);
    void CastEmote9(InputAction.CallbackContext obj) => Player.LocalPlayer.PlayerEmote.CastEmote(9);
}
