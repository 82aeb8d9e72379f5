// Stands in for TextMesh Pro: the dropdown, which holds its options and value, raises onValueChanged and builds its item list when shown.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        [System.Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) => this.text = text;

            public string text;
        }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        [System.NonSerialized] private GameObject m_Dropdown;

        public RectTransform template { get => m_Template; set => m_Template = value; }
        public TMP_Text captionText { get => m_CaptionText; set => m_CaptionText = value; }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => SetValue(value, true); }
        public bool IsExpanded => m_Dropdown != null;

        private void SetValue(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            var data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        protected override void Start() => RefreshShownValue();

        public void Show()
        {
            if (IsExpanded || !IsActive() || !IsInteractable()) return;
            // With no template, an empty inactive one is made, where TextMesh Pro logs an error
            // and shows nothing.
            if (m_Template == null)
            {
                var t = new GameObject("Template", typeof(RectTransform));
                t.SetActive(false);
                t.transform.SetParent(transform, false);
                m_Template = (RectTransform)t.transform;
            }
            m_Dropdown = CreateDropdownList(m_Template.gameObject);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.transform.SetParent(m_Template.parent, false);
            m_Dropdown.SetActive(true);
            var content = Find(m_Dropdown.transform, "Content");
            if (content == null || content.childCount == 0) return;
            // Items are clones of the first Content child with their label set; no toggle, blocker
            // or selection handling is wired as in TextMesh Pro, so picking an item changes
            // nothing.
            var item = content.GetChild(0).gameObject;
            item.SetActive(false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                var clone = Instantiate(item, content);
                clone.name = "Item " + i + ": " + m_Options[i].text;
                clone.SetActive(true);
                var label = clone.GetComponentInChildren<TMP_Text>(true);
                if (label != null) label.text = m_Options[i].text;
            }
        }

        public void Hide()
        {
            if (!IsExpanded) return;
            // Destroyed at once, with no fade or delay as in TextMesh Pro.
            DestroyDropdownList(m_Dropdown);
            m_Dropdown = null;
        }

        protected virtual GameObject CreateDropdownList(GameObject template) => Instantiate(template);

        protected virtual void DestroyDropdownList(GameObject dropdownList) => Destroy(dropdownList);

        private static Transform Find(Transform t, string name)
        {
            if (t.name == name) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                var found = Find(t.GetChild(i), name);
                if (found != null) return found;
            }
            return null;
        }

        protected override void OnDisable() => Hide();
    }
}
