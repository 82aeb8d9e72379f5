// Stands in for the Input System: actions that the host drives by name (Press, Release, SetValue) and that raise started/performed/canceled.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public struct InputBinding
    {
        public string path;
        public string overridePath;

        public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;
    }

    public class InputAction
    {
        public readonly struct CallbackContext
        {
            internal CallbackContext(InputAction action)
            {
                this.action = action;
                phase = action.phase;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }

        private static readonly List<InputAction> live = new List<InputAction>();
        private readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        private object m_Value;

        static InputAction() => EngineLoop.OnReset += live.Clear;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) AddBinding(binding);
        }

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public InputActionPhase phase { get; private set; }
        public bool enabled => phase != InputActionPhase.Disabled;
        public bool inProgress => phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
        public IReadOnlyList<InputBinding> bindings => m_Bindings;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public static InputAction Find(string name) => live.FindLast(a => a.name == name || a.actionMap != null && a.actionMap.name + "/" + a.name == name);

        public void Enable()
        {
            if (enabled) return;
            phase = InputActionPhase.Waiting;
            live.Add(this);
        }

        public void Disable()
        {
            if (!enabled) return;
            if (inProgress) Raise(InputActionPhase.Canceled, canceled);
            phase = InputActionPhase.Disabled;
            m_Value = null;
            live.Remove(this);
        }

        /// <summary>
        /// A value of another type gives default here, where the Input System throws
        /// InvalidOperationException.
        /// </summary>
        public T ReadValue<T>() where T : struct => m_Value is T v ? v : default;

        public void Press() => SetValue(1f);

        public void Release() => SetValue(0f);

        /// <summary>
        /// Not part of the Input System: a non-default value starts the action if idle and then
        /// performs it, while default cancels it and returns it to Waiting.
        /// </summary>
        public void SetValue<T>(T value) where T : struct
        {
            if (!enabled) return;
            m_Value = value;
            if (EqualityComparer<T>.Default.Equals(value, default))
            {
                if (inProgress) Raise(InputActionPhase.Canceled, canceled);
                if (enabled) phase = InputActionPhase.Waiting;
                return;
            }
            if (!inProgress) Raise(InputActionPhase.Started, started);
            if (enabled) Raise(InputActionPhase.Performed, performed);
        }

        private void Raise(InputActionPhase p, Action<CallbackContext> handlers)
        {
            phase = p;
            handlers?.Invoke(new CallbackContext(this));
        }

        public void AddBinding(string path) => m_Bindings.Add(new InputBinding { path = path });

        public void ApplyBindingOverride(int bindingIndex, string path)
        {
            var b = m_Bindings[bindingIndex];
            b.overridePath = path;
            m_Bindings[bindingIndex] = b;
        }

        public void RemoveAllBindingOverrides()
        {
            for (int i = 0; i < m_Bindings.Count; i++) ApplyBindingOverride(i, null);
        }
    }

    public class Mouse
    {
        static Mouse() => EngineLoop.OnReset += () => current = new Mouse();

        /// <summary>
        /// Never null here, while the Input System gives null when no mouse is connected.
        /// </summary>
        public static Mouse current { get; private set; } = new Mouse();

        public int deviceId => 1;
        public Vector2Control position { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
    }

    public class Vector2Control
    {
        private Vector2 value;

        public Vector2 ReadValue() => value;
        public void Set(Vector2 v) => value = v;
    }

    public class ButtonControl
    {
        public bool isPressed { get; set; }
    }
}
