// Stand-in for Unity's UI (UnityEngine.UI): ScrollRect, which moves its content inside the viewport by drag, wheel or normalized position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// There is no inertia, velocity or elasticity here: content stops when the pointer lets go.
    /// Unity has inertia on by default and keeps the content gliding while it decelerates.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        Vector2 pointerStart, contentStart, prevPosition;
        bool dragging, hasPrev;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>The visible area: the viewport, or this object when there is none.</summary>
        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        protected override void OnEnable() { base.OnEnable(); Link(); }
        protected override void OnDisable() { Unlink(); dragging = false; base.OnDisable(); }

        void SetHorizontal(float v) => SetNormalizedPosition(v, 0);
        void SetVertical(float v) => SetNormalizedPosition(v, 1);

        void Link()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontal);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVertical);
        }

        void Unlink()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontal);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVertical);
        }

        /// <summary>Content and view rectangles in the view's local space.</summary>
        void Bounds(out Vector2 contentMin, out Vector2 contentMax, out Vector2 viewMin, out Vector2 viewMax)
        {
            RectTransform view = viewRect;
            Rect vr = view.rect;
            viewMin = vr.min; viewMax = vr.max;
            contentMin = contentMax = Vector2.zero;
            if (m_Content == null) return;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            contentMin = new Vector2(float.MaxValue, float.MaxValue);
            contentMax = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 c in corners)
            {
                Vector3 p = view.InverseTransformPoint(c);
                contentMin = new Vector2(Math.Min(contentMin.x, p.x), Math.Min(contentMin.y, p.y));
                contentMax = new Vector2(Math.Max(contentMax.x, p.x), Math.Max(contentMax.y, p.y));
            }
        }

        /// <summary>Moves the content by an offset given in the view's local space.</summary>
        void MoveContent(Vector2 offset)
        {
            if (m_Content == null || offset == Vector2.zero) return;
            Vector3 world = viewRect.TransformVector(new Vector3(offset.x, offset.y, 0f));
            Vector3 local = m_Content.parent != null ? m_Content.parent.InverseTransformVector(world) : world;
            m_Content.localPosition += local;
        }

        static float Axis(Vector2 v, int axis) => axis == 0 ? v.x : v.y;

        float GetNormalizedPosition(int axis)
        {
            Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax);
            float cSize = Axis(cMax, axis) - Axis(cMin, axis), vSize = Axis(vMax, axis) - Axis(vMin, axis);
            if (cSize <= vSize) return Axis(vMin, axis) > Axis(cMin, axis) ? 1f : 0f;
            return (Axis(vMin, axis) - Axis(cMin, axis)) / (cSize - vSize);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax);
            float hidden = (Axis(cMax, axis) - Axis(cMin, axis)) - (Axis(vMax, axis) - Axis(vMin, axis));
            float wantMin = Axis(vMin, axis) - value * hidden;
            float d = wantMin - Axis(cMin, axis);
            if (Math.Abs(d) < 0.001f) return;
            MoveContent(axis == 0 ? new Vector2(d, 0f) : new Vector2(0f, d));
            Changed();
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        /// <summary>0 shows the left end of the content, 1 the right end.</summary>
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        /// <summary>0 shows the bottom of the content, 1 the top.</summary>
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        /// <summary>Keeps the content covering the view (or, when smaller, at its top left).</summary>
        void Clamp()
        {
            if (m_Content == null || m_MovementType == MovementType.Unrestricted) return;
            Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax);
            var offset = Vector2.zero;
            // Content smaller than the view is pinned to the view's left edge here, and below to
            // its top edge. Unity places small content according to the content's own pivot
            // instead.
            if (cMax.x - cMin.x <= vMax.x - vMin.x) offset.x = vMin.x - cMin.x;
            else if (cMin.x > vMin.x) offset.x = vMin.x - cMin.x;
            else if (cMax.x < vMax.x) offset.x = vMax.x - cMax.x;
            if (cMax.y - cMin.y <= vMax.y - vMin.y) offset.y = vMax.y - cMax.y;
            else if (cMin.y > vMin.y) offset.y = vMin.y - cMin.y;
            else if (cMax.y < vMax.y) offset.y = vMax.y - cMax.y;
            if (!m_Horizontal) offset.x = 0f;
            if (!m_Vertical) offset.y = 0f;
            MoveContent(offset);
        }

        /// <summary>Brings the scrollbars along and reports the new position.</summary>
        void Changed()
        {
            if (m_Content != null) prevPosition = m_Content.anchoredPosition;
            hasPrev = true;
            Vector2 n = normalizedPosition;
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.SetValueWithoutNotify(n.x);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(n.y);
            // Listeners hear every change at once, which can be several times a frame during a
            // drag. Unity compares positions in LateUpdate and raises onValueChanged there, at
            // most once a frame.
            m_OnValueChanged.Invoke(n);
        }

        void LateUpdate()
        {
            // Content moved by other code (anchoredPosition set directly) is reported once a frame.
            if (m_Content == null) return;
            if (hasPrev && m_Content.anchoredPosition != prevPosition) Changed();
            prevPosition = m_Content.anchoredPosition;
            hasPrev = true;
        }

        Vector2 PointerInView(PointerEventData e)
        {
            // The screen position is used as a world point, and the event's camera is ignored.
            // Unity projects it through pressEventCamera, so the two agree only on a Screen Space
            // Overlay canvas.
            Vector3 p = viewRect.InverseTransformPoint(new Vector3(e.position.x, e.position.y, viewRect.position.z));
            return new Vector2(p.x, p.y);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            pointerStart = PointerInView(eventData);
            contentStart = m_Content.anchoredPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 d = PointerInView(eventData) - pointerStart;
            if (!m_Horizontal) d.x = 0f;
            if (!m_Vertical) d.y = 0f;
            Vector2 target = contentStart + d;
            MoveContent(target - m_Content.anchoredPosition);
            if (m_MovementType == MovementType.Clamped) Clamp();
            Changed();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            dragging = false;
            // Elastic content snaps back in one step when the drag ends, and it moves freely past
            // the edges during the drag. Unity stretches it past the edges by a damped amount and
            // springs it back over several frames.
            Clamp();
            Changed();
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal) { if (Math.Abs(delta.x) > Math.Abs(delta.y)) delta.y = delta.x; delta.x = 0f; }
            if (m_Horizontal && !m_Vertical) { if (Math.Abs(delta.y) > Math.Abs(delta.x)) delta.x = delta.y; delta.y = 0f; }
            // Wheel up (positive y) moves the content down, showing what lies above.
            MoveContent(delta * m_ScrollSensitivity);
            Clamp();
            Changed();
        }
    }
}
