// Stand-in for Battlehub Runtime Editor (Battlehub.RTHandles): the scene components that own the selection and input.
using Battlehub.RTCommon;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battlehub.RTHandles
{
    /// <summary>
    /// Holds the runtime editor's selection. A left click in the scene (not on the UI) selects the nearest object under
    /// the pointer that is exposed to the editor, or clears the selection when there is none.
    /// </summary>
    public class RuntimeSelectionComponent : MonoBehaviour
    {
        public IRuntimeSelection Selection { get; } = new RuntimeSelection();

        protected virtual void Update()
        {
            if (!Input.GetMouseButtonDown(0) || Camera.main == null) return;
            if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()) return;
            GameObject picked = null;
            foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)))
            {
                ExposeToEditor exposed = hit.collider.GetComponentInParent<ExposeToEditor>();
                if (exposed != null)
                {
                    picked = exposed.gameObject;
                    break;
                }
            }
            Selection.activeGameObject = picked;
        }
    }

    /// <summary>The scene editor; the last one that woke is Ins.</summary>
    public class RuntimeSceneComponent : RuntimeSelectionComponent
    {
        public static RuntimeSceneComponent Ins { get; private set; }

        protected virtual void Awake()
        {
            Ins = this;
        }

        protected virtual void OnDestroy()
        {
            if (Ins == this)
            {
                Ins = null;
            }
        }
    }

    /// <summary>Reads pointer and keys for the scene editor.</summary>
    public class RuntimeSceneInput : MonoBehaviour
    {
    }
}
