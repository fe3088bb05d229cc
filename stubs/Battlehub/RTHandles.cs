// Stand-in for Battlehub Runtime Editor (Battlehub.RTHandles): the scene components that own the selection and input.
using Battlehub.RTCommon;
using UnityEngine;

namespace Battlehub.RTHandles
{
    /// <summary>Holds the runtime editor's selection.</summary>
    public class RuntimeSelectionComponent : MonoBehaviour
    {
        public IRuntimeSelection Selection { get; } = new RuntimeSelection();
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
