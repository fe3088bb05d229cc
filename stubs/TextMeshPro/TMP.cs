// Stand-in for the TextMeshPro package (namespace TMPro): TMP_Text, TextMeshProUGUI and TextMeshPro.
using UnityEngine;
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
}
