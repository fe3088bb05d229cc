// Stand-in for the user at the screen: drives Unity's UI from the start's input script and tests (click, type, dump).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The input script's pointer and keyboard on the UI, and the screen as text.</summary>
    public static class UIDriver
    {
        static GameObject hovered;
        static int hoverUntilFrame = -1;
        static readonly List<GameObject> enteredChain = new List<GameObject>();
        static PointerEventData lastData;

        static UIDriver()
        {
            EngineLoop.BeforeFrame += ExpireHover;
        }

        /// <summary>
        /// The UI object under the script's pointer: the last clicked one, through the frame after the click, also when
        /// the click hid it (the code reading the mouse button that frame saw it pressed on the UI, as in Unity).
        /// An object under a canvas counts when it or a parent is a graphic or a control.
        /// </summary>
        public static GameObject PointerOverUI
        {
            get
            {
                if (hovered == null || Time.frameCount > hoverUntilFrame) return null;
                // Only what the UI raycast hits counts: a graphic or a control; a collider-only object (a 3D button under the
                // canvas, clicked through physics) does not.
                bool ui = hovered.GetComponentInParent<Canvas>() != null
                    && (hovered.GetComponentInParent<Graphic>() != null || hovered.GetComponentInParent<Selectable>() != null);
                return ui ? hovered : null;
            }
        }

        /// <summary>
        /// Finds an object as GameObject.Find does (a path of names from a root, or a bare name), also when the
        /// path starts below the root; inactive objects count only when includeInactive is set. Of several scene
        /// objects at one path, the first that the main camera sees is taken, as the user points at what is shown.
        /// </summary>
        public static GameObject Find(string path, bool includeInactive = false)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string p = path.Trim().TrimStart('/');
            var all = GameObject.AllLive().Where(g => includeInactive || g.activeInHierarchy).ToList();
            if (!p.Contains('/')) return Seen(all.Where(g => g.name == p));
            var exact = all.Where(g => PathOf(g) == p).ToList();
            return Seen(exact.Count > 0 ? exact : all.Where(g => PathOf(g).EndsWith("/" + p, StringComparison.Ordinal)));
        }

        static GameObject Seen(IEnumerable<GameObject> matches)
        {
            var list = matches.ToList();
            Camera main = Camera.main;
            if (list.Count < 2 || main == null) return list.FirstOrDefault();
            bool InView(GameObject g)
            {
                if (g.transform is RectTransform) return false;
                Vector3 s = main.WorldToScreenPoint(g.transform.position);
                return s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
            }
            return list.FirstOrDefault(InView) ?? list[0];
        }

        /// <summary>The path of names from the root, as Click and Type take it.</summary>
        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) names.Add(t.gameObject.name);
            names.Reverse();
            return string.Join("/", names);
        }

        static GameObject Target(string what, string path)
        {
            GameObject go = Find(path);
            if (go != null) return go;
            GameObject hidden = Find(path, true);
            Debug.LogWarning("UIDriver." + what + ": " + (hidden != null ? "'" + path + "' is inactive" : "no object at '" + path + "'"));
            return null;
        }

        /// <summary>Why the pointer can't reach go (a disabled canvas or a group that blocks raycasts), or null.</summary>
        static string Blocked(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && !c.enabled) return "its canvas '" + c.name + "' is disabled";
            }
            if (!CanvasGroup.AllowAll(go, g => g.blocksRaycasts)) return "a CanvasGroup above it blocks raycasts";
            return null;
        }

        /// <summary>The screen point at the centre of go (its rectangle, or its position seen by the main camera).</summary>
        static Vector2 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform rt)
            {
                var corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                Vector3 centre = (corners[0] + corners[2]) * 0.5f;
                Canvas canvas = go.GetComponentInParent<Canvas>();
                Camera cam = canvas != null && canvas.rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.worldCamera : null;
                return RectTransformUtility.WorldToScreenPoint(cam, centre);
            }
            Camera main = Camera.main;
            Vector3 s = main != null ? main.WorldToScreenPoint(go.transform.position) : go.transform.position;
            return new Vector2(s.x, s.y);
        }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        /// <summary>Moves the pointer onto go: exit to the objects it leaves, enter to those it reaches.</summary>
        static void Hover(GameObject go, PointerEventData data)
        {
            List<GameObject> next = Chain(go);
            foreach (GameObject old in enteredChain.ToList())
                if (old != null && !next.Contains(old)) ExecuteEvents.Execute(old, data, ExecuteEvents.pointerExitHandler);
            foreach (GameObject g in next)
                if (!enteredChain.Contains(g)) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
            enteredChain.Clear();
            enteredChain.AddRange(next);
            data.pointerEnter = go;
            data.hovered.Clear();
            data.hovered.AddRange(next);
            hovered = go;
            hoverUntilFrame = Time.frameCount + 1;
            lastData = data;
        }

        /// <summary>The pointer leaves the object two frames after the click.</summary>
        static void ExpireHover()
        {
            if (hovered == null && enteredChain.Count == 0 || Time.frameCount <= hoverUntilFrame) return;
            PointerEventData data = lastData ?? new PointerEventData(EventSystem.current);
            data.pointerEnter = null;
            foreach (GameObject g in enteredChain.ToList())
                if (g != null) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler);
            enteredChain.Clear();
            data.hovered.Clear();
            hovered = null;
        }

        /// <summary>
        /// Clicks the active object at path as the mouse would: pointer enter, down (selection follows), up and click,
        /// sent to the object or its nearest parent that handles each, so Button.onClick, Toggle, EventTrigger
        /// entries and other pointer handlers run. clickCount 2 is a double click (two clicks, the second with
        /// clickCount 2). Mouse button 0 goes down and up in the next frame with the pointer over the object.
        /// False, with a warning, if the object is missing, inactive or can't be reached by the pointer.
        /// </summary>
        public static bool Click(string path, int clickCount = 1)
        {
            GameObject go = Target("Click", path);
            if (go == null) return false;
            string blocked = Blocked(go);
            if (blocked != null)
            {
                Debug.LogWarning("UIDriver.Click: '" + path + "' can't be clicked: " + blocked);
                return false;
            }
            EventSystem es = EventSystem.current;
            Vector2 pos = ScreenPoint(go);
            Input.mousePosition = new Vector3(pos.x, pos.y, 0f);
            var hit = new RaycastResult { gameObject = go, screenPosition = pos, worldPosition = go.transform.position };
            for (int n = 1; n <= Math.Max(1, clickCount); n++)
            {
                if (!go.activeInHierarchy) break;
                var data = new PointerEventData(es)
                {
                    button = PointerEventData.InputButton.Left,
                    position = pos,
                    pressPosition = pos,
                    pointerCurrentRaycast = hit,
                    pointerPressRaycast = hit,
                    clickCount = n,
                    eligibleForClick = true,
                };
                Hover(go, data);

                // Down: the selection moves to the pressed selectable (or is cleared).
                GameObject selectable = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
                if (es != null && selectable != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
                GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
                if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                data.pointerPress = pressed;
                data.rawPointerPress = go;

                // Up, then the click if it lands where it was pressed.
                if (pressed != null) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                if (pressed != null && pressed == clickHandler && data.eligibleForClick)
                    ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
            Input.Press(KeyCode.Mouse0);
            Input.Release(KeyCode.Mouse0);
            return true;
        }

        /// <summary>
        /// Types into the InputField at path (on the object, a parent or a child): selects and focuses it,
        /// replaces its text (onValueChanged, after content type and limit), then presses Enter (onEndEdit).
        /// False, with a warning, if there is no such field or it can't be edited.
        /// </summary>
        public static bool Type(string path, string text)
        {
            GameObject go = Target("Type", path);
            if (go == null) return false;
            InputField sel = go.GetComponentInParent<InputField>() ?? go.GetComponentInChildren<InputField>();
            if (sel == null)
            {
                Debug.LogWarning("UIDriver.Type: '" + path + "' has no input field");
                return false;
            }
            string blocked = Blocked(sel.gameObject);
            if (blocked != null)
            {
                Debug.LogWarning("UIDriver.Type: '" + path + "' can't be reached: " + blocked);
                return false;
            }
            EventSystem es = EventSystem.current;
            if (es != null && sel.IsInteractable()) es.SetSelectedGameObject(sel.gameObject);
            bool typed = sel.TypeText(text);
            if (!typed)
            {
                Debug.LogWarning("UIDriver.Type: the field at '" + path + "' is not editable");
                return false;
            }
            // The Enter key is held while the field ends editing, as code reading the keyboard in onEndEdit sees it.
            Input.Press(KeyCode.Return);
            try { sel.PressEnter(); }
            finally { Input.Release(KeyCode.Return); }
            return true;
        }

        /// <summary>
        /// The screen as text: every active root that holds a Canvas, with its active UI objects indented below
        /// it (inactive subtrees and disabled canvases skipped), each with its texts and control states; then
        /// one line naming the other active roots.
        /// </summary>
        public static string Dump()
        {
            var sb = new StringBuilder();
            var others = new List<string>();
            foreach (GameObject root in GameObject.AllLive().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
            {
                if (root.GetComponentInChildren<Canvas>() == null) { others.Add(root.name); continue; }
                DumpNode(sb, root, 0, root.GetComponent<Canvas>() != null);
            }
            if (others.Count > 0) sb.Append("(other roots: ").Append(string.Join(", ", others)).Append(")\n");
            return sb.ToString();
        }

        static void DumpNode(StringBuilder sb, GameObject go, int depth, bool underCanvas)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                sb.Append(" (canvas disabled)\n");
                return;
            }
            Describe(sb, go);
            sb.Append('\n');
            foreach (Transform child in go.transform)
            {
                GameObject c = child.gameObject;
                if (!c.activeInHierarchy) continue;
                bool ui = underCanvas || c.GetComponent<Canvas>() != null;
                if (ui || c.GetComponentInChildren<Canvas>() != null) DumpNode(sb, c, depth + 1, ui);
            }
        }

        static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
        static string Num(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);

        static void Describe(StringBuilder sb, GameObject go)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled) continue;
                switch (c)
                {
                    case Text t: sb.Append(' ').Append(Quote(t.text)); break;
                    case TMP_Text t: sb.Append(' ').Append(Quote(t.text)); break;
                    case Button btn: sb.Append(btn.IsInteractable() ? " [Button]" : " [Button disabled]"); break;
                    case Toggle tg: sb.Append(" [Toggle ").Append(tg.isOn ? "on" : "off").Append(tg.IsInteractable() ? "]" : " disabled]"); break;
                    case Slider s: sb.Append(" [Slider ").Append(Num(s.value)).Append(s.IsInteractable() ? "]" : " disabled]"); break;
                    case Scrollbar s: sb.Append(" [Scrollbar ").Append(Num(s.value)).Append(']'); break;
                    case InputField f: sb.Append(" [InputField ").Append(Quote(f.text)).Append(f.isFocused ? " focused" : "").Append(f.IsInteractable() ? "]" : " disabled]"); break;
                    case CanvasGroup g when g.alpha <= 0f: sb.Append(" (alpha 0)"); break;
                }
            }
        }
    }
}
