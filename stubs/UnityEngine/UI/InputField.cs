// Stand-in for Unity's UI (UnityEngine.UI): InputField, its text with validation and limit, focus and the edit events.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Filters typed text by content type and character limit.</summary>
    internal static class InputRules
    {
        public static string Apply(string value, string contentType, int characterLimit, bool singleLine)
        {
            value ??= "";
            if (singleLine) value = value.Replace("\r", "").Replace("\n", "").Replace("\t", "");
            var sb = new StringBuilder();
            foreach (char c in value)
            {
                if (Accept(sb, c, contentType)) sb.Append(c);
                if (characterLimit > 0 && sb.Length >= characterLimit) break;
            }
            return sb.ToString();
        }

        static bool Accept(StringBuilder text, char c, string contentType)
        {
            switch (contentType)
            {
                case "IntegerNumber": return char.IsDigit(c) || (c == '-' && text.Length == 0);
                case "DecimalNumber": return char.IsDigit(c) || (c == '-' && text.Length == 0) || (c == '.' && text.ToString().IndexOf('.') < 0);
                case "Pin": return char.IsDigit(c);
                case "Alphanumeric": return char.IsLetterOrDigit(c);
                case "Name": return char.IsLetter(c) || c == ' ' || c == '\'';
                case "EmailAddress": return char.IsLetterOrDigit(c) || "!#$%&'*+-/=?^_`{|}~.@".IndexOf(c) >= 0;
                default: return true;
            }
        }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] protected string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        bool focused;
        int caret;

        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public LineType lineType { get => m_LineType; set { m_LineType = value; SetText(m_Text, true); } }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isFocused => focused && isActiveAndEnabled;
        public int caretPosition { get => Math.Min(caret, m_Text.Length); set => caret = Math.Clamp(value, 0, m_Text.Length); }

        /// <summary>The text, filtered by content type, line type and character limit.</summary>
        public string text { get => m_Text; set => SetText(value, true); }

        void SetText(string value, bool sendCallback)
        {
            string v = InputRules.Apply(value, m_ContentType.ToString(), m_CharacterLimit, m_LineType == LineType.SingleLine);
            if (v == m_Text) { UpdateLabel(); return; }
            m_Text = v;
            caret = Math.Min(caret, v.Length);
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }

        /// <summary>Shows the text (masked for passwords) on the label.</summary>
        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        /// <summary>Takes keyboard focus (and the selection) with the caret at the end.</summary>
        public void ActivateInputField()
        {
            // Focus is taken at once, unlike Unity, where ActivateInputField only marks the field
            // and the activation happens in its next update.
            if (!isActiveAndEnabled || !IsInteractable()) return;
            EventSystem es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
            focused = true;
            caret = m_Text.Length;
        }

        /// <summary>Ends editing; onEndEdit gets the text if the field had focus.</summary>
        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
        }

        /// <summary>Typing: the text replaced as if the user selected all and typed it; false if it can't be edited.</summary>
        internal bool TypeText(string value)
        {
            if (!IsActive() || !IsInteractable()) return false;
            if (!isFocused) ActivateInputField();
            text = value;
            caret = m_Text.Length;
            return true;
        }

        /// <summary>The Enter key: ends editing.</summary>
        internal void PressEnter() => DeactivateInputField();
    }
}
