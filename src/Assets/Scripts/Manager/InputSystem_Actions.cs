/*
 * Builds the game's input actions in code on a new InputActionAsset for each instance. There are
 * three maps: Player with twenty actions, UI with Pause, and Voice with push-to-talk, each action
 * with a single binding. The wrapper structs return a map and look its actions up by name on every
 * access. Disable and the binding-override loader act on the whole asset, so they reach all three
 * maps.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public partial class InputSystem_Actions
{
    public InputActionAsset asset { get; }

    private readonly InputActionMap m_Player;
    private readonly InputActionMap m_UI;
    private readonly InputActionMap m_Voice;

    public InputSystem_Actions()
    {
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        // Look reads the pointer's screen position, not a movement delta. Select reads the mouse
        // scroll.
        m_Player = AddMap("Player",
            ("Look", InputActionType.Value, "<Pointer>/position"),
            ("Select", InputActionType.Value, "<Mouse>/scroll"),
            ("Interact", InputActionType.Button, "<Keyboard>/e"),
            ("Use", InputActionType.Button, "<Mouse>/leftButton"),
            ("Cancel", InputActionType.Button, "<Keyboard>/q"),
            ("Zoom", InputActionType.Button, "<Mouse>/rightButton"),
            ("Emote", InputActionType.Button, "<Keyboard>/t"),
            ("CancelEmote", InputActionType.Button, "<Keyboard>/x"),
            ("ShowBoard", InputActionType.Button, "<Keyboard>/tab"),
            ("Show", InputActionType.Button, "<Keyboard>/f"),
            ("Emote1", InputActionType.Button, "<Keyboard>/1"),
            ("Emote2", InputActionType.Button, "<Keyboard>/2"),
            ("Emote3", InputActionType.Button, "<Keyboard>/3"),
            ("Emote4", InputActionType.Button, "<Keyboard>/4"),
            ("Emote5", InputActionType.Button, "<Keyboard>/5"),
            ("Emote6", InputActionType.Button, "<Keyboard>/6"),
            ("Emote7", InputActionType.Button, "<Keyboard>/7"),
            ("Emote8", InputActionType.Button, "<Keyboard>/8"),
            ("Emote9", InputActionType.Button, "<Keyboard>/9"),
            ("Emote10", InputActionType.Button, "<Keyboard>/0"));
        m_UI = AddMap("UI", ("Pause", InputActionType.Button, "<Keyboard>/escape"));
        m_Voice = AddMap("Voice", ("PTT", InputActionType.Button, "<Keyboard>/v"));
    }

    /// <summary>
    /// Each tuple becomes one action with its one binding. The map is then added to the asset, so
    /// enabling, disabling and binding overrides on the asset reach it.
    /// </summary>
    private InputActionMap AddMap(string name, params (string name, InputActionType type, string binding)[] actions)
    {
        InputActionMap map = new InputActionMap(name);
        foreach (var action in actions)
        {
            map.AddAction(action.name, action.type, action.binding);
        }
        asset.AddActionMap(map);
        return map;
    }

    public void Disable()
    {
        asset.Disable();
    }

    public void LoadBindingOverridesFromJson(string json)
    {
        asset.LoadBindingOverridesFromJson(json);
    }

    public struct PlayerActions
    {
        private InputSystem_Actions m_Wrapper;
        public PlayerActions(InputSystem_Actions wrapper) { m_Wrapper = wrapper; }
        /// <summary>
        /// Each property does a fresh FindAction by name. A name missing from the map gives null
        /// rather than an error.
        /// </summary>
        public InputAction Look => Get().FindAction("Look");
        public InputAction Select => Get().FindAction("Select");
        public InputAction Interact => Get().FindAction("Interact");
        public InputAction Use => Get().FindAction("Use");
        public InputAction Cancel => Get().FindAction("Cancel");
        public InputAction Zoom => Get().FindAction("Zoom");
        public InputAction Emote => Get().FindAction("Emote");
        public InputAction CancelEmote => Get().FindAction("CancelEmote");
        public InputAction ShowBoard => Get().FindAction("ShowBoard");
        public InputAction Show => Get().FindAction("Show");
        public InputAction Emote1 => Get().FindAction("Emote1");
        public InputAction Emote2 => Get().FindAction("Emote2");
        public InputAction Emote3 => Get().FindAction("Emote3");
        public InputAction Emote4 => Get().FindAction("Emote4");
        public InputAction Emote5 => Get().FindAction("Emote5");
        public InputAction Emote6 => Get().FindAction("Emote6");
        public InputAction Emote7 => Get().FindAction("Emote7");
        public InputAction Emote8 => Get().FindAction("Emote8");
        public InputAction Emote9 => Get().FindAction("Emote9");
        public InputAction Emote10 => Get().FindAction("Emote10");
        /// <summary>
        /// The struct holds only the wrapper, so every copy reads the same map.
        /// </summary>
        public InputActionMap Get() { return m_Wrapper.m_Player; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
    }
    /// <summary>
    /// A new struct is made on each access; it only wraps this instance, so nothing is copied.
    /// </summary>
    public PlayerActions Player => new PlayerActions(this);

    public struct UIActions
    {
        private InputSystem_Actions m_Wrapper;
        public UIActions(InputSystem_Actions wrapper) { m_Wrapper = wrapper; }
        public InputAction Pause => Get().FindAction("Pause");
        public InputActionMap Get() { return m_Wrapper.m_UI; }
        /// <summary>
        /// UI and Voice offer only Enable. They are switched off through the wrapper's Disable,
        /// which disables the whole asset.
        /// </summary>
        public void Enable() { Get().Enable(); }
    }
    public UIActions UI => new UIActions(this);

    public struct VoiceActions
    {
        private InputSystem_Actions m_Wrapper;
        public VoiceActions(InputSystem_Actions wrapper) { m_Wrapper = wrapper; }
        public InputAction PTT => Get().FindAction("PTT");
        public InputActionMap Get() { return m_Wrapper.m_Voice; }
        public void Enable() { Get().Enable(); }
    }
    public VoiceActions Voice => new VoiceActions(this);
}
