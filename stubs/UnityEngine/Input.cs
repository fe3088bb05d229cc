// Stand-in for the Unity engine: Input (keys, mouse buttons and position, axes, scroll, touches), driven by the
// start's input script or by a test.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, Keypad0 = 256, KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static int downFrame = -1, upFrame = -1;

        public static Vector3 mousePosition { get; set; } = new Vector3(960, 540, 0);
        public static Vector2 mouseScrollDelta { get; set; }
        /// <summary>
        /// No touch can be simulated: the count is always 0 and GetTouch always throws, as Unity
        /// does for an index past the touches it has.
        /// </summary>
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        static IEnumerable<KeyCode> Current(HashSet<KeyCode> set, int frame) => frame == Time.frameCount ? set : Enumerable.Empty<KeyCode>();

        /// <summary>Presses a key: down in the next frame, held until Release.</summary>
        public static void Press(KeyCode key)
        {
            if (downFrame != Time.frameCount + 1) { down.Clear(); downFrame = Time.frameCount + 1; }
            down.Add(key);
            held.Add(key);
        }
        public static void Release(KeyCode key)
        {
            if (!held.Remove(key)) return;
            if (upFrame != Time.frameCount + 1) { up.Clear(); upFrame = Time.frameCount + 1; }
            up.Add(key);
        }
        /// <summary>Sets an axis ("Horizontal", "Vertical", "Mouse X", ...) until changed.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void ResetAll() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = new Vector3(960, 540, 0); mouseScrollDelta = Vector2.zero; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Current(down, downFrame).Contains(key);
        public static bool GetKeyUp(KeyCode key) => Current(up, upFrame).Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>
        /// A value set with SetAxis wins. Otherwise Horizontal and Vertical jump straight to -1, 0
        /// or 1 from held keys, with none of the smoothing Unity's GetAxis applies. An unknown axis
        /// name returns 0, where Unity throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string name)
        {
            if (axes.TryGetValue(name, out float v)) return v;
            switch (name)
            {
                case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                case "Mouse ScrollWheel": return mouseScrollDelta.y;
                default: return 0f;
            }
        }
    }
}
