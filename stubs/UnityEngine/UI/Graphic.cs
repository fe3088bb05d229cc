// Stand-in for Unity's UI (UnityEngine.UI): the graphics Graphic, MaskableGraphic, Text, Image, RawImage, Shadow and Outline.
using System;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap, Overflow }
}

namespace UnityEngine.UI
{
    /// <summary>A drawable UI element: color, material, raycast target, on a RectTransform under a Canvas.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Sizes the rectangle to the natural size of what it shows.</summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    /// <summary>Rough font metrics for layout: wide (CJK) glyphs one em, others about half.</summary>
    internal static class TextMetrics
    {
        static readonly Regex Tags = new Regex("<[^<>]*>");

        public static string Visible(string text, bool richText) => text == null ? "" : richText ? Tags.Replace(text, "") : text;

        static float CharWidth(char c, float fontSize) => c >= 0x1100 && !(c >= 0xD800 && c <= 0xDFFF) ? fontSize : c == ' ' ? fontSize * 0.3f : fontSize * 0.55f;

        public static float LineHeight(float fontSize, float lineSpacing) => fontSize * 1.15f * lineSpacing;

        public static float PreferredWidth(string text, float fontSize)
        {
            float best = 0f, line = 0f;
            foreach (char c in text)
            {
                if (c == '\n') { best = Math.Max(best, line); line = 0f; continue; }
                line += CharWidth(c, fontSize);
            }
            return Math.Max(best, line);
        }

        /// <summary>Number of lines when wrapped at maxWidth (no wrap when maxWidth is not positive).</summary>
        public static int LineCount(string text, float fontSize, float maxWidth)
        {
            int lines = 1;
            float line = 0f;
            foreach (char c in text)
            {
                if (c == '\n') { lines++; line = 0f; continue; }
                float w = CharWidth(c, fontSize);
                if (maxWidth > 0f && line > 0f && line + w > maxWidth) { lines++; line = 0f; }
                line += w;
            }
            return lines;
        }
    }

    /// <summary>The legacy UI text: its string, size and layout preferences.</summary>
    public class Text : MaskableGraphic, IPreferredSize
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] float m_LineSpacing = 1f;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }

        /// <summary>Width of the longest line, rich-text tags not counted.</summary>
        public virtual float preferredWidth => TextMetrics.PreferredWidth(TextMetrics.Visible(m_Text, m_RichText), m_FontSize);

        /// <summary>Height of the text wrapped at the current width (when wrapping is on).</summary>
        public virtual float preferredHeight
        {
            get
            {
                float width = m_HorizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = TextMetrics.LineCount(TextMetrics.Visible(m_Text, m_RichText), m_FontSize, width);
                return lines * TextMetrics.LineHeight(m_FontSize, m_LineSpacing);
            }
        }

        public override void SetNativeSize()
        {
            if (rectTransform != null) rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        public override void SetNativeSize()
        {
            Sprite s = m_Sprite;
            if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get => m_Texture; set => m_Texture = value; }

        public override void SetNativeSize()
        {
            if (m_Texture != null && rectTransform != null)
                rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
        }
    }

    /// <summary>A drop shadow effect on the graphic beside it.</summary>
    public class Shadow : UIBehaviour { }

    public class Outline : Shadow { }
}
