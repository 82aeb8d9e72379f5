// Stands in for the Input System: action maps and the action asset, with binding overrides saved to and loaded from JSON.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// This stub differs from Unity's action map and asset in a few ways. Actions are found only by
    /// name, ignoring case; Unity also accepts action IDs. Saved overrides are keyed by binding
    /// index, whereas Unity's JSON identifies each binding by its ID.
    /// </summary>
    public class InputActionMap
    {
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null) => this.name = name;

        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public IReadOnlyList<InputAction> actions => m_Actions;
        public bool enabled => m_Actions.Exists(a => a.enabled);

        /// <summary>
        /// Duplicate action names are accepted here, whereas Unity throws when an action with the
        /// same name already exists in the map.
        /// </summary>
        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            var action = new InputAction(name, type, binding) { actionMap = this };
            m_Actions.Add(action);
            return action;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            var action = m_Actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (action == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'");
            return action;
        }

        public void Enable() => m_Actions.ForEach(a => a.Enable());

        public void Disable() => m_Actions.ForEach(a => a.Disable());

        public void RemoveAllBindingOverrides() => m_Actions.ForEach(a => a.RemoveAllBindingOverrides());
    }

    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();

        public IReadOnlyList<InputActionMap> actionMaps => m_Maps;
        public bool enabled => m_Maps.Exists(m => m.enabled);

        public void AddActionMap(InputActionMap map)
        {
            map.asset = this;
            m_Maps.Add(map);
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var map = m_Maps.Find(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound) throw new ArgumentException($"No action map '{nameOrId}' in asset");
            return map;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            var action = slash < 0
                ? m_Maps.ConvertAll(m => m.FindAction(actionNameOrId)).Find(a => a != null)
                : FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            if (action == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in asset");
            return action;
        }

        public void Enable() => m_Maps.ForEach(m => m.Enable());

        public void Disable() => m_Maps.ForEach(m => m.Disable());

        public void RemoveAllBindingOverrides() => m_Maps.ForEach(m => m.RemoveAllBindingOverrides());

        public string SaveBindingOverridesAsJson()
        {
            var list = new JsonArray();
            foreach (var m in m_Maps)
            {
                foreach (var a in m.actions)
                {
                    for (int i = 0; i < a.bindings.Count; i++)
                    {
                        if (a.bindings[i].overridePath != null) list.Add(new JsonObject { ["action"] = m.name + "/" + a.name, ["index"] = i, ["path"] = a.bindings[i].overridePath });
                    }
                }
            }
            return new JsonObject { ["bindings"] = list }.ToJsonString();
        }

        public void LoadBindingOverridesFromJson(string json, bool removeExisting = true)
        {
            if (removeExisting) RemoveAllBindingOverrides();
            foreach (var b in JsonNode.Parse(json)["bindings"].AsArray())
            {
                var action = FindAction((string)b["action"]);
                int index = (int)b["index"];
                if (action != null && index < action.bindings.Count) action.ApplyBindingOverride(index, (string)b["path"]);
            }
        }
    }
}
