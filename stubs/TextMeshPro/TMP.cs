// Stand-in for the TextMeshPro package (namespace TMPro): TMP_Text, TextMeshProUGUI, TextMeshPro and TMP_InputField.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>The TextMeshPro text: string, size and layout preferences.</summary>
    public abstract class TMP_Text : MaskableGraphic, IPreferredSize
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] bool m_isRichText = true;
        [SerializeField] bool m_enableWordWrapping = true;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }

        /// <summary>Width of the longest line, rich-text tags not counted.</summary>
        public float preferredWidth => TextMetrics.PreferredWidth(TextMetrics.Visible(m_text, m_isRichText), m_fontSize);

        /// <summary>Height of the text wrapped at the current width (when wrapping is on).</summary>
        public float preferredHeight
        {
            get
            {
                float width = m_enableWordWrapping && rectTransform != null ? rectTransform.rect.width : 0f;
                return TextMetrics.LineCount(TextMetrics.Visible(m_text, m_isRichText), m_fontSize, width) * TextMetrics.LineHeight(m_fontSize, 1f);
            }
        }
    }

    /// <summary>TextMeshPro text on a Canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>TextMeshPro text in the 3D world.</summary>
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] protected string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        bool focused;

        public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public ContentType contentType { get => m_ContentType; set { m_ContentType = value; SetText(m_Text, true); } }
        public LineType lineType { get => m_LineType; set { m_LineType = value; SetText(m_Text, true); } }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isFocused => focused && isActiveAndEnabled;

        public string text { get => m_Text; set => SetText(value, true); }

        void SetText(string value, bool sendCallback)
        {
            string v = InputRules.Apply(value, m_ContentType.ToString(), m_CharacterLimit, m_LineType == LineType.SingleLine);
            if (v == m_Text) { UpdateLabel(); return; }
            m_Text = v;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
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

        public void ActivateInputField()
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            EventSystem es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
            focused = true;
        }

        /// <summary>Ends editing; onEndEdit gets the text if the field had focus.</summary>
        public void DeactivateInputField(bool clearSelection = false)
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
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable() && !isFocused) ActivateInputField();
        }

        /// <summary>Typing: the text replaced as if the user selected all and typed it; false if it can't be edited.</summary>
        internal bool TypeText(string value)
        {
            if (!IsActive() || !IsInteractable() || m_ReadOnly) return false;
            if (!isFocused) ActivateInputField();
            text = value;
            return true;
        }

        /// <summary>The Enter key: submits (unless a newline field) and ends editing.</summary>
        internal void PressEnter()
        {
            if (m_LineType != LineType.MultiLineNewline) m_OnSubmit.Invoke(m_Text);
            DeactivateInputField();
        }
    }
}
