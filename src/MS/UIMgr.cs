using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    /// <summary>
    /// Opens panels by UIType from the prefab of the same name under UI/, keeps one instance of each, and
    /// closes them; holds the canvas with one root per layer and the input fields that movement keys must not reach.
    /// </summary>
    public class UIMgr : SingletonMono<UIMgr>
    {
        public List<InputField> inputFieldsList = new List<InputField>();

        private readonly Dictionary<UIType, UIBase> uiDict = new Dictionary<UIType, UIBase>();
        private readonly Dictionary<UILayer, Transform> layerRoots = new Dictionary<UILayer, Transform>();
        private Transform canvasRoot;

        protected override void Awake()
        {
            base.Awake();
            CreateCanvas();
        }

        void CreateCanvas()
        {
            if (canvasRoot != null)
            {
                return;
            }
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            canvas.transform.SetParent(transform, false);
            canvasRoot = canvas.transform;
            foreach (UILayer layer in System.Enum.GetValues(typeof(UILayer)))
            {
                var root = new GameObject(layer.ToString(), typeof(RectTransform));
                root.transform.SetParent(canvasRoot, false);
                layerRoots[layer] = root.transform;
            }
        }

        public Transform GetLayerRoot(UILayer layer)
        {
            CreateCanvas();
            return layerRoots[layer];
        }

        /// <summary>Opens the panel of that type (creating it on first use) and passes it the arguments.</summary>
        public UIBase Open2DUI(UIType type, params object[] args)
        {
            if (!uiDict.TryGetValue(type, out UIBase ui) || ui == null)
            {
                GameObject prefab = Resources.Load<GameObject>("UI/" + type);
                if (prefab == null)
                {
                    Debugger.LogError("UI prefab not found: " + type);
                    return null;
                }
                GameObject go = Instantiate(prefab, GetLayerRoot(UILayer.Main2D), false);
                go.name = type.ToString();
                ui = go.GetComponent<UIBase>();
                if (ui == null)
                {
                    // A panel whose class is not in this code is kept with a plain UIBase, so that Close reaches it.
                    Debugger.LogError("UI prefab has no UIBase: " + type);
                    ui = go.AddComponent<UIBase>();
                }
                ui.uiType = type;
                if (ui.layer != UILayer.Main2D)
                {
                    go.transform.SetParent(GetLayerRoot(ui.layer), false);
                }
                uiDict[type] = ui;
            }
            // A panel opened without arguments gets null, as its Open methods test for.
            ui.Open(args == null || args.Length == 0 ? null : args);
            return ui;
        }

        /// <summary>Opens a panel placed in the world at the given position.</summary>
        public UIBase Open3DUI(UIType type, Vector3 pos, params object[] args)
        {
            UIBase ui = Open2DUI(type, args);
            if (ui != null)
            {
                ui.transform.position = pos;
            }
            return ui;
        }

        public T GetUI<T>() where T : UIBase
        {
            return uiDict.Values.OfType<T>().FirstOrDefault(u => u != null);
        }

        public void Close(UIType type)
        {
            if (uiDict.TryGetValue(type, out UIBase ui) && ui != null && ui.gameObject.activeSelf)
                ui.Close();
        }

        /// <summary>Closes every open panel; with keepMain the main panel stays.</summary>
        public void CloseAll(bool keepMain = false)
        {
            foreach (var pair in uiDict.ToList())
            {
                if (keepMain && pair.Key == UIType.UIMain)
                {
                    continue;
                }
                Close(pair.Key);
            }
        }

        /// <summary>Lets the registered input fields take text, or not.</summary>
        public void SetActiveInputFields(bool active)
        {
            foreach (InputField input in inputFieldsList)
            {
                if (input != null)
                {
                    input.interactable = active;
                }
            }
        }
    }
}
