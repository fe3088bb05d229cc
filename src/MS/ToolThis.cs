using UnityEngine;

namespace MS
{
    /// <summary>
    /// Small GameObject helpers of the UI framework.
    /// </summary>
    public static class ToolThis
    {
        /// <summary>The object's component of type T, added when it has none.</summary>
        public static T GetOrAddCom<T>(GameObject go) where T : Component
        {
            T com = go.GetComponent<T>();
            if (com == null)
            {
                com = go.AddComponent<T>();
            }
            return com;
        }

        /// <summary>Puts the child under the parent with zero position and rotation and unit scale.</summary>
        public static void SetParentReset(Transform child, Transform parent)
        {
            child.SetParent(parent, false);
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }
    }
}
