using UnityEngine;
using UnityEngine.EventSystems;

namespace MS
{
    /// <summary>A UI event handler that gets the object the event happened on.</summary>
    public delegate void VoidDelegate(GameObject go);

    /// <summary>A UI event handler that gets the pointer event.</summary>
    public delegate void PointerDelegate(PointerEventData eventData);

    /// <summary>
    /// Click listener for any UI object: Get adds it, onClick receives the clicked object.
    /// </summary>
    public class UGUIEventListener : EventTrigger
    {
        public VoidDelegate onClick;

        public static UGUIEventListener Get(GameObject go)
        {
            return ToolThis.GetOrAddCom<UGUIEventListener>(go);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            onClick?.Invoke(gameObject);
        }
    }
}
