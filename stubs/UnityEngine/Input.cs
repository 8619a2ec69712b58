// Stand-in for the Unity engine (UnityEngine): Input (set by the host each frame) and KeyCode. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        static bool mouseHeld;

        #region Host side
        /// <summary>Holds or releases a key; a change shows as GetKeyDown/GetKeyUp this frame.</summary>
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key)) down.Add(key);
            else if (!isHeld && held.Remove(key)) up.Add(key);
        }
        /// <summary>Presses a key for this frame only: down and held now, up next frame.</summary>
        public static void PressKeyThisFrame(KeyCode key) { SetKey(key, true); tapped.Add(key); }
        /// <summary>Sets the left mouse button and the pointer position (pixels, origin bottom left).</summary>
        public static void SetMouse(bool buttonDown, Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            mouseHeld = buttonDown;
        }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in tapped) if (held.Remove(k)) up.Add(k);
            tapped.Clear();
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); tapped.Clear();
            mouseHeld = false; mousePosition = Vector3.zero;
        }
        #endregion

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKey => held.Count > 0 || mouseHeld;
        public static Vector3 mousePosition { get; private set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
