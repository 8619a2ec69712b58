// Stand-in for the Unity engine (UnityEngine): Input (set by the host each frame) and KeyCode. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();   // keys pressed this frame (held for it only)
        static bool mouseHeld;

        #region Host side
        /// <summary>Presses a key for this frame only: down and held now, released at the frame's end.</summary>
        public static void PressKeyThisFrame(KeyCode key) => pressed.Add(key);
        /// <summary>Sets the left mouse button and the pointer position (pixels, origin bottom left).</summary>
        public static void SetMouse(bool buttonDown, Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            mouseHeld = buttonDown;
        }
        internal static void EndFrame() => pressed.Clear();
        internal static void Reset()
        {
            pressed.Clear();
            mouseHeld = false; mousePosition = Vector3.zero;
        }
        #endregion

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool anyKey => pressed.Count > 0 || mouseHeld;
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
