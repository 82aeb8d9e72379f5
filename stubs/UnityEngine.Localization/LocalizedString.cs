// Stands in for Unity Localization: localized strings with their variables, smart-string formatting and the LocalizeStringEvent component.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Tables
{
    /// <summary>
    /// Holds only a collection name, whereas Unity's TableReference can also point to a table
    /// collection by GUID.
    /// </summary>
    [Serializable]
    public struct TableReference
    {
        public string TableCollectionName;

        public static implicit operator TableReference(string name) => new TableReference { TableCollectionName = name };
        public static implicit operator string(TableReference reference) => reference.TableCollectionName;
    }

    [Serializable]
    public struct TableEntryReference
    {
        public string Key;

        public static implicit operator TableEntryReference(string key) => new TableEntryReference { Key = key };
        public static implicit operator string(TableEntryReference reference) => reference.Key;
    }
}

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    public interface IVariable
    {
        object GetSourceValue();
    }

    [Serializable]
    public class StringVariable : IVariable
    {
        [SerializeField] private string m_Value;

        public string Value
        {
            get => m_Value;
            // Any change raises the shared LocalizationData event and refreshes every subscribed
            // LocalizedString, whereas Unity notifies only the strings that use this variable.
            set
            {
                if (m_Value == value) return;
                m_Value = value;
                LocalizationData.RaiseChanged();
            }
        }

        public object GetSourceValue() => m_Value;
    }

    public class VariablesGroupAsset
    {
        private readonly Dictionary<string, IVariable> variables = new Dictionary<string, IVariable>();

        public IVariable this[string name]
        {
            get => variables.TryGetValue(name, out var v) ? v : variables[name] = new StringVariable();
            set => variables[name] = value;
        }

        public bool TryGetValue(string name, out IVariable value) => variables.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Localization.SmartFormat.Extensions
{
    public class PersistentVariablesSource
    {
        private readonly Dictionary<string, VariablesGroupAsset> groups = new Dictionary<string, VariablesGroupAsset>();

        /// <summary>
        /// Groups are dropped on EngineLoop.Reset, a step that Unity has no counterpart for.
        /// </summary>
        public PersistentVariablesSource() => EngineLoop.OnReset += groups.Clear;

        public VariablesGroupAsset this[string name]
        {
            get => groups.TryGetValue(name, out var g) ? g : groups[name] = new VariablesGroupAsset();
            set => groups[name] = value;
        }

        public bool TryGetValue(string name, out VariablesGroupAsset value) => groups.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Localization.SmartFormat
{
    public class SmartFormatter
    {
        private static readonly Regex placeholder = new Regex(@"\{([^{}:]+)(?::([^{}]*))?\}");
        private readonly PersistentVariablesSource persistent = new PersistentVariablesSource();

        public T GetSourceExtension<T>() where T : class => persistent as T;

        /// <summary>
        /// Handles only {index}, {local} and {group.name} placeholders with an optional format, and
        /// leaves any other placeholder as written. It formats every entry, whereas Unity applies
        /// Smart String formatting only to entries marked smart and also offers formatters such as
        /// plural and choose.
        /// </summary>
        public string Format(string format, IList<object> args, LocalizedString local) => placeholder.Replace(format, m =>
        {
            string key = m.Groups[1].Value.Trim();
            int dot = key.IndexOf('.');
            object value;
            if (int.TryParse(key, out int i)) value = args != null && i < args.Count ? args[i] : null;
            else if (local != null && local.TryGetValue(key, out var v)) value = v.GetSourceValue();
            else if (dot > 0 && persistent.TryGetValue(key.Substring(0, dot), out var g) && g.TryGetValue(key.Substring(dot + 1), out v)) value = v.GetSourceValue();
            else return m.Value;
            return m.Groups[2].Success && value is IFormattable f ? f.ToString(m.Groups[2].Value, null) : value?.ToString() ?? "";
        });
    }
}

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public delegate void ChangeHandler(string value);

        private readonly Dictionary<string, IVariable> variables = new Dictionary<string, IVariable>();
        [NonSerialized] private ChangeHandler handlers;

        public LocalizedString() { }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            TableReference = tableReference;
            TableEntryReference = entryReference;
        }

        public TableReference TableReference { get; set; }
        public TableEntryReference TableEntryReference { get; set; }
        public IList<object> Arguments { get; set; }
        public bool IsEmpty => string.IsNullOrEmpty(TableReference) || string.IsNullOrEmpty(TableEntryReference);

        public IVariable this[string name]
        {
            get => variables.TryGetValue(name, out var v) ? v : variables[name] = new StringVariable();
            set => variables[name] = value;
        }

        public bool TryGetValue(string name, out IVariable value) => variables.TryGetValue(name, out value);

        public event ChangeHandler StringChanged
        {
            add
            {
                if (handlers == null) LocalizationData.Changed += OnChanged;
                handlers += value;
                // The new handler is called at once and synchronously here, whereas Unity delivers
                // the string once its table has loaded, which can be later.
                if (!IsEmpty) value(GetLocalizedString());
            }
            remove
            {
                handlers -= value;
                if (handlers == null) LocalizationData.Changed -= OnChanged;
            }
        }

        public string GetLocalizedString() => GetLocalizedString(Arguments);

        public string GetLocalizedString(IList<object> arguments) =>
            LocalizationSettings.StringDatabase.SmartFormatter.Format(LocalizationData.GetString(TableReference, TableEntryReference), arguments, this);

        public bool RefreshString()
        {
            if (handlers == null || IsEmpty) return false;
            handlers(GetLocalizedString());
            return true;
        }

        private void OnChanged() => RefreshString();
    }
}

namespace UnityEngine.Localization.Events
{
    [Serializable]
    public class UnityEventString : UnityEvent<string> { }
}

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private Events.UnityEventString m_UpdateString = new Events.UnityEventString();

        public Events.UnityEventString OnUpdateString { get => m_UpdateString; set => m_UpdateString = value; }

        public LocalizedString StringReference
        {
            get => m_StringReference;
            set
            {
                if (isActiveAndEnabled) m_StringReference.StringChanged -= UpdateString;
                m_StringReference = value;
                if (isActiveAndEnabled) m_StringReference.StringChanged += UpdateString;
            }
        }

        public void RefreshString() => m_StringReference.RefreshString();

        protected virtual void UpdateString(string value) => m_UpdateString.Invoke(value);

        private void OnEnable() => m_StringReference.StringChanged += UpdateString;

        private void OnDisable() => m_StringReference.StringChanged -= UpdateString;
    }
}
