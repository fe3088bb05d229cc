// Stand-in for Battlehub Runtime Editor (Battlehub.RTCommon): objects exposed to the runtime editor and the selection.
using UnityEngine;

namespace Battlehub.RTCommon
{
    /// <summary>Marks a GameObject as editable at runtime (selectable, and movable when CanTransform).</summary>
    public class ExposeToEditor : MonoBehaviour
    {
        public bool CanTransform = true;
        public bool ShowSelectionGizmo = true;
    }

    public interface IRuntimeSelection
    {
        GameObject activeGameObject { get; set; }
        Transform activeTransform { get; }
    }

    /// <summary>The editor's current selection: one active GameObject or none.</summary>
    public class RuntimeSelection : IRuntimeSelection
    {
        GameObject active;

        /// <summary>A destroyed object reads as no selection.</summary>
        public GameObject activeGameObject
        {
            get => active != null ? active : null;
            set => active = value;
        }

        public Transform activeTransform => activeGameObject != null ? activeGameObject.transform : null;
    }
}
