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
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text { get => m_Text; set => SetText(value, true); }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }

        protected void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_Text == value) return;
            m_Text = value;
            caretPosition = Mathf.Min(caretPosition, value.Length);
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            isFocused = true;
            Select();
        }

        /// <summary>
        /// Shift is ignored and nothing is selected, unlike TextMesh Pro, where shift extends the
        /// selection.
        /// </summary>
        public void MoveTextEnd(bool shift) => caretPosition = m_Text.Length;

        protected override void OnDisable() => isFocused = false;
    }
}
