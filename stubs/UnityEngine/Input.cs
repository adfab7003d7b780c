// Stand-in for UnityEngine's Input and KeyCode (no engine here): keys come from Input.SetKeys, axes are 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_now = new HashSet<KeyCode>(), s_before = new HashSet<KeyCode>();

        // The keys held from the next frame on.
        public static void SetKeys(IEnumerable<KeyCode> held) { s_held = new HashSet<KeyCode>(held); }
        internal static void NextFrame() { s_before = s_now; s_now = new HashSet<KeyCode>(s_held); }

        public static bool GetKey(KeyCode key) { return s_now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_now.Contains(key) && !s_before.Contains(key); }
        /// <summary>
        /// Always 0 in this stub, for any axis name; Unity returns the axis value and throws for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
    }

    /// <summary>
    /// Only a subset of Unity's key codes, with the same numbers.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
        JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
    }
}
