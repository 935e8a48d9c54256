// Stand-in for the Unity engine's Time, Input, KeyCode and Event: a fixed time step per frame, and
// keys, axes, buttons and key events fed by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// In this stub this is the sum of the fixed frame steps, the same value as time, while
        /// Unity gives real clock seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup => time;

        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }

        internal static void Advance(float step)
        {
            deltaTime = step;
            time += step;
            frameCount++;
        }
    }

    /// <summary>
    /// Members are numbered in order from zero, unlike Unity's KeyCode, whose members have fixed
    /// codes such as Backspace = 8, so casting a key to int gives other numbers here.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Slash, Question, KeypadEnter,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();

        // The key names scripts pass as strings, besides single letters and digits.
        static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>
        {
            ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
            ["space"] = KeyCode.Space, ["return"] = KeyCode.Return, ["enter"] = KeyCode.KeypadEnter, ["escape"] = KeyCode.Escape,
            ["left shift"] = KeyCode.LeftShift, ["right shift"] = KeyCode.RightShift,
            ["left ctrl"] = KeyCode.LeftControl, ["right ctrl"] = KeyCode.RightControl,
            ["/"] = KeyCode.Slash, ["?"] = KeyCode.Question,
        };

        // A key from a script's or the host's name for it: "b", "up", "left ctrl", or a KeyCode name.
        public static KeyCode KeyFromName(string name)
        {
            if (names.TryGetValue(name.ToLowerInvariant(), out KeyCode k)) return k;
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            // KeyCode member names such as "UpArrow" are accepted here too, which Unity's string
            // key names do not include.
            if (Enum.TryParse(name, true, out k) && Enum.IsDefined(typeof(KeyCode), k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear();
        }

        internal static void Press(KeyCode k) { pendingDown.Add(k); pendingUp.Remove(k); }
        internal static void Release(KeyCode k) => pendingUp.Add(k);

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(pendingDown.Where(k => !held.Contains(k)));
            up = new HashSet<KeyCode>(pendingUp.Where(held.Contains));
            held.UnionWith(pendingDown);
            held.ExceptWith(pendingUp);
            pendingDown.Clear();
            pendingUp.Clear();
        }

        internal static IEnumerable<KeyCode> KeysDown => down;

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        static float Axis(KeyCode[] negative, KeyCode[] positive) =>
            (positive.Any(held.Contains) ? 1 : 0) - (negative.Any(held.Contains) ? 1 : 0);

        // The input manager's axes, read from held keys without smoothing.
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // Each axis comes from this fixed key list rather than from Unity's Input Manager
                // settings, and it jumps straight to -1, 0 or 1.
                case "Horizontal": return Axis(new[] { KeyCode.A, KeyCode.LeftArrow }, new[] { KeyCode.D, KeyCode.RightArrow });
                case "Vertical": return Axis(new[] { KeyCode.S, KeyCode.DownArrow }, new[] { KeyCode.W, KeyCode.UpArrow });
                case "Aim Horizontal": return Axis(new[] { KeyCode.J }, new[] { KeyCode.L });
                case "Aim Vertical": return Axis(new[] { KeyCode.K }, new[] { KeyCode.I });
                case "Fire1": return Axis(new KeyCode[0], new[] { KeyCode.LeftControl, KeyCode.RightControl, KeyCode.X, KeyCode.Mouse0 });
                case "Jump": return Axis(new KeyCode[0], new[] { KeyCode.Space });
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
    }

    // The GUI event of the current OnGUI pass: the key that went down this frame, if any.
    public class Event
    {
        public KeyCode keyCode;
        public char character;
        public bool shift;
        public bool control;

        public static Event current { get; internal set; }

        static readonly KeyCode[] modifiers = { KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftControl, KeyCode.RightControl };

        internal static Event FromFrame()
        {
            var e = new Event
            {
                keyCode = Input.KeysDown.Where(k => !modifiers.Contains(k) && k < KeyCode.Mouse0).DefaultIfEmpty(KeyCode.None).First(),
                shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift),
                control = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl),
            };
            e.character = Character(e.keyCode, e.shift);
            return e;
        }

        static char Character(KeyCode k, bool shift)
        {
            if (k >= KeyCode.A && k <= KeyCode.Z) return (char)((shift ? 'A' : 'a') + (k - KeyCode.A));
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return (char)('0' + (k - KeyCode.Alpha0));
            switch (k)
            {
                case KeyCode.Question: return '?';
                case KeyCode.Slash: return shift ? '?' : '/';
                case KeyCode.Space: return ' ';
                case KeyCode.Return: case KeyCode.KeypadEnter: return '\n';
                default: return '\0';
            }
        }
    }
}
