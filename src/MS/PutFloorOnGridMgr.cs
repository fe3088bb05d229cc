using UnityEngine;

namespace MS
{
    /// <summary>
    /// Placing floors on a space's grid: the grid cell prefab and the container now being edited.
    /// </summary>
    public class PutFloorOnGridMgr : SingletonMono<PutFloorOnGridMgr>
    {
        public GameObject gridTemplatePrefab;

        /// <summary>The grid being edited; null when none is.</summary>
        public GridTempl_FloorContainer currGridTempl_FloorContainer;
    }
}
