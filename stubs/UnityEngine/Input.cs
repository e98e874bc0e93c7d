// Stand-in for the engine's Input: axes, buttons, keys and touches fed by the host; a button or key
// is "down" or "up" on the one frame of its change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        JoystickButton0 = 330,
        JoystickButton1 = 331,
        JoystickButton2 = 332,
        JoystickButton3 = 333,
        JoystickButton4 = 334,
        JoystickButton5 = 335,
        JoystickButton6 = 336,
        JoystickButton7 = 337,
        JoystickButton8 = 338,
        JoystickButton9 = 339,
        JoystickButton10 = 340,
        JoystickButton11 = 341,
        JoystickButton12 = 342,
        JoystickButton13 = 343,
        JoystickButton14 = 344,
        JoystickButton15 = 345,
        JoystickButton16 = 346,
        JoystickButton17 = 347,
        JoystickButton18 = 348,
        JoystickButton19 = 349,
        Joystick1Button0 = 350,
        Joystick1Button1 = 351,
        Joystick1Button2 = 352,
        Joystick1Button3 = 353,
        Joystick1Button4 = 354,
        Joystick1Button5 = 355,
        Joystick1Button6 = 356,
        Joystick1Button7 = 357,
        Joystick1Button8 = 358,
        Joystick1Button9 = 359,
        Joystick1Button10 = 360,
        Joystick1Button11 = 361,
        Joystick1Button12 = 362,
        Joystick1Button13 = 363,
        Joystick1Button14 = 364,
        Joystick1Button15 = 365,
        Joystick1Button16 = 366,
        Joystick1Button17 = 367,
        Joystick1Button18 = 368,
        Joystick1Button19 = 369,
        Joystick2Button0 = 370,
        Joystick2Button1 = 371,
        Joystick2Button2 = 372,
        Joystick2Button3 = 373,
        Joystick2Button4 = 374,
        Joystick2Button5 = 375,
        Joystick2Button6 = 376,
        Joystick2Button7 = 377,
        Joystick2Button8 = 378,
        Joystick2Button9 = 379,
        Joystick2Button10 = 380,
        Joystick2Button11 = 381,
        Joystick2Button12 = 382,
        Joystick2Button13 = 383,
        Joystick2Button14 = 384,
        Joystick2Button15 = 385,
        Joystick2Button16 = 386,
        Joystick2Button17 = 387,
        Joystick2Button18 = 388,
        Joystick2Button19 = 389
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsBefore = new HashSet<string>(), buttonsNow = new HashSet<string>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        static bool axesReset;

        // Host-facing: what is held from the next frame on.
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool held) { if (held) buttons.Add(name); else buttons.Remove(name); }
        public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
        public static void ReleaseAll() { axes.Clear(); buttons.Clear(); keys.Clear(); }
        public static Touch[] touches { get; set; } = new Touch[0];

        internal static void NextFrame()
        {
            buttonsBefore.Clear(); buttonsBefore.UnionWith(buttonsNow);
            buttonsNow.Clear(); buttonsNow.UnionWith(buttons);
            keysBefore.Clear(); keysBefore.UnionWith(keysNow);
            keysNow.Clear(); keysNow.UnionWith(keys);
            axesReset = false;
        }

        internal static void Reset()
        {
            ReleaseAll();
            buttonsBefore.Clear(); buttonsNow.Clear(); keysBefore.Clear(); keysNow.Clear();
            touches = new Touch[0];
        }

        /// <summary>
        /// An axis the host never set reads 0 here, and the value is returned with no smoothing.
        /// The engine throws for an axis missing from its input settings, and its GetAxis eases
        /// towards a held key's value over several frames.
        /// </summary>
        public static float GetAxis(string axisName) { return !axesReset && axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        /// <summary>
        /// GetButton and GetKey ignore ResetInputAxes, while the engine reads every button and key
        /// as released for the rest of that frame. An unknown button name gives false here, where
        /// the engine throws.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttonsNow.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return !axesReset && buttonsNow.Contains(buttonName) && !buttonsBefore.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !axesReset && !buttonsNow.Contains(buttonName) && buttonsBefore.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return !axesReset && keysNow.Contains(key) && !keysBefore.Contains(key); }

        // A key that went down in this frame, or None.
        internal static KeyCode KeyDown() { foreach (KeyCode key in keysNow) if (!keysBefore.Contains(key)) return key; return KeyCode.None; }

        // Clears the axes and the down and up states for the rest of this frame.
        public static void ResetInputAxes() { axesReset = true; }
    }
}
