// Stand-in for the Unity engine (host hooks StandIn, Time, Input, KeyCode, Random, Debug): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class StandIn
    {
        static readonly List<string> log = new List<string>();
        public static void Log(string line) { lock (log) log.Add(line); }
        public static List<string> TakeLog() { lock (log) { var r = new List<string>(log); log.Clear(); return r; } }

        public static GameObject NewPrefab(string name) => new GameObject(name, false);
        public static GameObject ClonePrefab(GameObject original, string name)
        {
            if (!original) throw new ArgumentException("ClonePrefab: the original is null or destroyed");
            return Scene.Clone(original, name, null, false, null, null, false, out _);
        }
        public static bool IsPrefab(GameObject go) => go && !go.inScene;

        public static event Action FixedStep;

        public static void Tick(int frames = 1)
        {
            if (Scene.inTick) throw new InvalidOperationException("StandIn.Tick called from inside a frame");
            for (int i = 0; i < frames; i++)
            {
                Time.Advance();
                Scene.inTick = true;
                try
                {
                    if (FixedStep != null)
                        foreach (Action a in FixedStep.GetInvocationList())
                            try { a(); } catch (Exception e) { Log($"Exception in FixedStep handler {a.Method.DeclaringType?.Name}.{a.Method.Name}: {e}"); }
                    Scene.RunFrame();
                }
                finally { Scene.inTick = false; }
                Scene.ProcessPendingDestroys();
                Input.EndFrame();
            }
        }

        public static void SetKey(KeyCode k, bool held) => Input.Set(k, held);
        public static Func<string, Type, object> AddressableResolver { get; set; }
    }

    public static class Time
    {
        static double now;
        static float fixedStep = 1f / 60f;
        /// <summary>
        /// deltaTime is always the fixed step here and moves on only when Tick runs. In Unity,
        /// outside FixedUpdate, it is the real time since the last frame.
        /// </summary>
        public static float deltaTime => fixedStep;
        public static float fixedDeltaTime { get => fixedStep; set => fixedStep = value > 0f ? value : fixedStep; }
        public static int frameCount { get; private set; }
        internal static double preciseTime => now;
        internal static void Advance() { now += fixedStep; frameCount++; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static void Set(KeyCode k, bool h)
        {
            if (h) { if (held.Add(k)) down.Add(k); }
            else held.Remove(k);
        }
        internal static void EndFrame() => down.Clear();
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
    }

    /// <summary>
    /// Random has no members here, unlike Unity's, which offers Range, value and seeding.
    /// </summary>
    public static class Random
    {
    }

    public static class Debug
    {
        public static void Log(object m) => StandIn.Log(m?.ToString() ?? "Null");
        /// <summary>
        /// The warning and error levels show only as a text prefix in the one log. Unity marks each
        /// message with a log type.
        /// </summary>
        public static void LogWarning(object m) => StandIn.Log("Warning: " + (m?.ToString() ?? "Null"));
        public static void LogError(object m) => StandIn.Log("Error: " + (m?.ToString() ?? "Null"));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(CultureInfo.InvariantCulture, format, args));
        /// <summary>
        /// The context object is ignored here. Unity uses it to point to that object in the editor.
        /// </summary>
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarningFormat(format, args);
    }
}
