// Stands in for TextMesh Pro: the input field, which holds its text and raises onValueChanged like Unity does.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text { get => m_Text; set => SetText(value, true); }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = value; SetText(m_Text, false); } }
        public TMP_Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        protected void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (m_TextComponent != null) m_TextComponent.text = value;
            caretPosition = Mathf.Min(caretPosition, value.Length);
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            isFocused = true;
            Select();
        }

        public void MoveTextEnd(bool shift) => caretPosition = m_Text.Length;

        protected override void OnDisable() => isFocused = false;
    }
}
