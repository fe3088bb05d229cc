// Stand-in for Unity's UI (UnityEngine.UI): ContentSizeFitter, LayoutRebuilder and CanvasScaler.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A component that knows its preferred size (text), read by the ContentSizeFitter.</summary>
    internal interface IPreferredSize
    {
        float preferredWidth { get; }
        float preferredHeight { get; }
    }

    /// <summary>Sizes its RectTransform to the preferred size of the text beside it when the layout is rebuilt.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }
        public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }

        internal void Fit(int axis)
        {
            FitMode mode = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            if (mode == FitMode.Unconstrained || !(transform is RectTransform rt)) return;
            IPreferredSize source = null;
            foreach (Component c in GetComponents<Component>())
                if (c is IPreferredSize p && (!(c is Behaviour b) || b.enabled)) { source = p; break; }
            if (source == null) return;
            float size = mode == FitMode.MinSize ? 0f : axis == 0 ? source.preferredWidth : source.preferredHeight;
            rt.SetSizeWithCurrentAnchors(axis == 0 ? RectTransform.Axis.Horizontal : RectTransform.Axis.Vertical, size);
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Applies the size fitters under layoutRoot now: widths first (inner before outer), then heights.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // Only ContentSizeFitters are applied here; unlike Unity, layout groups and other
            // layout controllers under the root are not run.
            if (layoutRoot == null) return;
            var fitters = new List<ContentSizeFitter>();
            Collect(layoutRoot, fitters);
            foreach (ContentSizeFitter f in fitters) f.Fit(0);
            foreach (ContentSizeFitter f in fitters) f.Fit(1);
        }

        static void Collect(Transform t, List<ContentSizeFitter> list)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Transform child in t) Collect(child, list);
            foreach (ContentSizeFitter f in t.GetComponents<ContentSizeFitter>())
                if (f.enabled) list.Add(f);
        }
    }

    /// <summary>
    /// Stores its settings only and never scales the canvas, unlike Unity's CanvasScaler, which
    /// sets the canvas scale from the screen size.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] float m_MatchWidthOrHeight;

        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }
}
