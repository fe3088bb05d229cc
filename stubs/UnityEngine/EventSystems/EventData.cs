// Stand-in for Unity's UI event system: the event data (BaseEventData, PointerEventData, RaycastResult) and UIBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: IsActive and the lifecycle hooks they override.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        readonly EventSystem system;
        public BaseEventData(EventSystem eventSystem) => system = eventSystem;
        public EventSystem eventSystem => system;
    }

    /// <summary>What a pointer ray hit: the object, its distance and where on the screen.</summary>
    public struct RaycastResult
    {
        GameObject go;
        public GameObject gameObject { get => go; set => go = value; }
        public float distance;
        public Vector2 screenPosition;
        public Vector3 worldPosition;
        public bool isValid => go != null;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; set; }
        public int clickCount { get; set; }
        public bool eligibleForClick { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered { get; } = new List<GameObject>();
        /// <summary>The camera of the pressed object's canvas; null for a screen-space overlay canvas.</summary>
        public Camera pressEventCamera { get; set; }
    }
}
