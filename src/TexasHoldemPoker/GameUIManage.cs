using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Opens and closes the table's panels. PanelConfig gives each PanelName its prefab (or the
    /// prefab's Resources name) and its layer; an open panel is kept by name until it is closed.
    /// </summary>
    public static class GameUIManage
    {
        static readonly Dictionary<PanelName, GameObject> sOpenPanels = new Dictionary<PanelName, GameObject>();

        /// <summary>The open panel's object, or null.</summary>
        public static GameObject GetPanel(PanelName panelName)
        {
            GameObject go;
            if (sOpenPanels.TryGetValue(panelName, out go) && go != null)
            {
                return go;
            }
            sOpenPanels.Remove(panelName);
            return null;
        }

        /// <summary>
        /// Opens the panel (or brings an open one to the front and shows it) under the root of its layer.
        /// </summary>
        public static GameObject ShowUIPanel(PanelName panelName)
        {
            if (panelName == PanelName.None)
            {
                return null;
            }
            GameObject open = GetPanel(panelName);
            if (open != null)
            {
                open.SetActive(true);
                open.transform.SetAsLastSibling();
                return open;
            }

            PokerAssets.EnsureBound();
            PanelName_Obj config = PanelNameConfig.GetPanelConfigByName(panelName);
            string prefabName = config != null && !string.IsNullOrEmpty(config.panel_name) ? config.panel_name : panelName.ToString();
            GameObject prefab = config != null && config.Obj_Type != null ? config.Obj_Type.PanelObj : null;
            if (prefab == null)
            {
                prefab = Resources.Load<GameObject>(prefabName);
            }
            if (prefab == null)
            {
                Debugger.LogError("GameUIManage: no prefab for panel " + panelName);
                return null;
            }

            Transform parent = GetLayerRoot(config != null && config.Obj_Type != null ? config.Obj_Type.Type : PanelType.Main);
            GameObject go = Object.Instantiate(prefab, parent, false);
            go.name = prefabName;
            go.SetActive(true);
            go.transform.SetAsLastSibling();
            sOpenPanels[panelName] = go;
            Debugger.Log("打开面板 " + panelName);
            return go;
        }

        /// <summary>Closes (destroys) the panel if it is open.</summary>
        public static void DisPanel(PanelName panelName)
        {
            GameObject go = GetPanel(panelName);
            sOpenPanels.Remove(panelName);
            if (go == null)
            {
                return;
            }
            Debugger.Log("关闭面板 " + panelName);
            Object.Destroy(go);
        }

        /// <summary>Closes every open panel.</summary>
        public static void CloseAllPanel()
        {
            foreach (PanelName name in new List<PanelName>(sOpenPanels.Keys))
            {
                DisPanel(name);
            }
            sOpenPanels.Clear();
        }

        /// <summary>Closes the open panels under root and removes anything else placed there.</summary>
        public static void CloseLayer(Transform root)
        {
            if (root == null)
            {
                return;
            }
            foreach (KeyValuePair<PanelName, GameObject> open in new List<KeyValuePair<PanelName, GameObject>>(sOpenPanels))
            {
                if (open.Value != null && open.Value.transform.parent == root)
                {
                    DisPanel(open.Key);
                }
            }
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(root.GetChild(i).gameObject);
            }
        }

        static Transform GetLayerRoot(PanelType type)
        {
            if (App.instance == null)
            {
                return null;
            }
            switch (type)
            {
                case PanelType.Pop:
                    return App.instance.PopRoot;
                case PanelType.Menu:
                    return App.instance.MenuRoot;
                default:
                    return App.instance.UIRoot;
            }
        }
    }
}
