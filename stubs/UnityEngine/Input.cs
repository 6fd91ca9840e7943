// Stand-in for UnityEngine's legacy Input manager and KeyCode: fed from outside (the host, tests) through
// SetKey / SetAxis / mousePosition; the axes and buttons follow the keys as Unity's default input settings do.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Button name -> (negative keys, positive keys).
        static readonly Dictionary<string, (KeyCode[], KeyCode[])> buttons = new Dictionary<string, (KeyCode[], KeyCode[])>
        {
            { "Horizontal", (new[] { KeyCode.A, KeyCode.LeftArrow }, new[] { KeyCode.D, KeyCode.RightArrow }) },
            { "Vertical", (new[] { KeyCode.S, KeyCode.DownArrow }, new[] { KeyCode.W, KeyCode.UpArrow }) },
            { "Jump", (new KeyCode[0], new[] { KeyCode.Space }) },
        };

        // Presses (true) or releases (false) a key or mouse button (KeyCode.Mouse0 + n); the change shows as
        // GetKeyDown / GetKeyUp until the end of this frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }

        // Sets an axis ("Mouse X", "Mouse Y", "Mouse ScrollWheel", or added to "Horizontal" / "Vertical") for this frame.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static Vector3 mousePosition { get; set; }

        // Called by the frame loop at the end of each frame.
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            axes.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        public static float GetAxisRaw(string axisName)
        {
            axes.TryGetValue(axisName, out float value);
            if (!buttons.TryGetValue(axisName, out var keys)) return value;
            return Mathf.Clamp(value + (Any(keys.Item2, held) ? 1 : 0) - (Any(keys.Item1, held) ? 1 : 0), -1, 1);
        }

        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static bool GetButton(string buttonName) =>
            Any(buttons[buttonName].Item1, held) || Any(buttons[buttonName].Item2, held);

        public static bool GetButtonDown(string buttonName) =>
            Any(buttons[buttonName].Item1, down) || Any(buttons[buttonName].Item2, down);

        static bool Any(KeyCode[] keys, HashSet<KeyCode> set)
        {
            foreach (KeyCode k in keys)
                if (set.Contains(k)) return true;
            return false;
        }
    }

    // Unity's key codes (the usual keyboard and mouse set) with Unity's numbers.
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
