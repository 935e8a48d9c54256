// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): each
// OnGUI pass draws into a text screen, a button or toggle that the host clicked returns true on
// the next pass, and text the host typed goes to the focused text field.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name;
        public GUIStyle(string name) { this.name = name; }
        public static implicit operator GUIStyle(string styleName) => new GUIStyle(styleName);
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle GetStyle(string styleName) => new GUIStyle(styleName);
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin defaultSkin = new GUISkin { name = "default" };
        static GUISkin currentSkin;
        public static GUISkin skin { get => currentSkin ?? defaultSkin; set => currentSkin = value; }

        /// <summary>
        /// The position rectangle is ignored, so the box only adds the image's name as a line of
        /// the text screen, while Unity draws the box inside that rectangle.
        /// </summary>
        public static void Box(Rect position, Texture image) => Gui.Emit(Gui.Image(image));
        public static void SetNextControlName(string name) => Gui.nextName = name;
        public static void FocusControl(string name) => Gui.focus = name;
        public static string GetNameOfFocusedControl() => Gui.focus ?? "";
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => Gui.Emit(text);
        /// <summary>
        /// The style argument is ignored, so a styled label shows as its plain text, unlike Unity,
        /// which draws the label with that style.
        /// </summary>
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Gui.Emit(text);
        public static void Box(string text, params GUILayoutOption[] options) => Gui.Emit(text);
        public static void Box(Texture image, params GUILayoutOption[] options) => Gui.Emit(Gui.Image(image));

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Gui.Emit("[" + text + "]");
            return Gui.Clicked(text);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            Gui.Emit((value ? "[x] " : "[ ] ") + text);
            return Gui.Clicked(text) ? !value : value;
        }

        public static string TextField(string text, params GUILayoutOption[] options) => Gui.Field(text);
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => Gui.Field(text);

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            Gui.BeginWindow(text);
            func(id);
            Gui.EndWindow();
            // The rectangle comes back exactly as it was passed in, whereas Unity returns the
            // rectangle the window was laid out at.
            return screenRect;
        }

        /// <summary>
        /// No area is set up and the rectangle is dropped, so later controls are not confined to it
        /// as they are in Unity.
        /// </summary>
        public static void BeginArea(Rect screenRect) => Gui.Flush();
        public static void BeginArea(Rect screenRect, Texture image) => Gui.Flush();
        public static void EndArea() => Gui.Flush();
        public static void BeginHorizontal(params GUILayoutOption[] options) => Gui.Begin(true);
        public static void EndHorizontal() => Gui.End();
        public static void BeginVertical(params GUILayoutOption[] options) => Gui.Begin(false);
        public static void EndVertical() => Gui.End();
        /// <summary>
        /// The body is empty, so no gap appears, whereas Unity inserts this many pixels of space in
        /// the current layout group.
        /// </summary>
        public static void Space(float pixels) { }

        /// <summary>
        /// The size given is dropped and each option carries nothing, so Width, MaxWidth and
        /// MaxHeight have no effect here, unlike in Unity.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
        public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption();
    }
}

namespace StandIn
{
    // The text screen that the GUI passes draw, and the clicks and typing the host feeds them.
    public static class Gui
    {
        internal static string nextName, focus;
        static List<string> lines = new List<string>();
        static List<string> row = new List<string>();
        static Stack<bool> groups = new Stack<bool>();
        static int indent;
        static (string label, int n, int seen)? click;
        static string typed;
        static List<string> fieldNames = new List<string>(), lastFieldNames = new List<string>();
        static int fieldIndex;

        public static string Screen { get; private set; } = "";

        internal static void Reset()
        {
            Screen = "";
            click = null;
            typed = null;
            focus = nextName = null;
            GUI.skin = null;
        }

        public static void Click(string label, int n = 1) => click = (label, n, 0);
        public static void Type(string text) => typed = text;

        internal static void Pass(IEnumerable<MonoBehaviour> behaviours)
        {
            lines = new List<string>();
            row.Clear();
            groups.Clear();
            indent = 0;
            fieldNames = new List<string>();
            fieldIndex = 0;
            Event.current = Event.FromFrame();
            foreach (MonoBehaviour b in behaviours)
                if (b.isActiveAndEnabled) Engine.Call(b, "OnGUI");
            Event.current = null;
            Flush();
            // The UI canvases are drawn as the names of their images that show.
            foreach (Canvas canvas in Engine.LiveObjects().SelectMany(g => g.GetComponents<Canvas>()).Where(c => c.isActiveAndEnabled))
            {
                var images = canvas.gameObject.GetComponentsInChildren<Behaviour>()
                    .Where(b => (b is UnityEngine.UI.Image || b is UnityEngine.UI.RawImage) && b.enabled).Select(b => b.name).ToList();
                if (images.Count > 0) lines.Add("[" + canvas.name + ": " + string.Join(", ", images) + "]");
            }
            lastFieldNames = fieldNames;
            if (click != null) Engine.Output("[gui] nothing labelled '" + click.Value.label + "' (" + click.Value.n + ") to click");
            if (typed != null) Engine.Output("[gui] no text field to type into");
            click = null;
            typed = null;
            string text = string.Join("\n", lines);
            if (text != Screen)
            {
                Screen = text;
                Print();
            }
        }

        // Prints the screen as the last pass drew it.
        public static void Print() =>
            Engine.Output("[screen]" + (Screen == "" ? " (empty)" : "\n" + string.Join("\n", Screen.Split('\n').Select(l => "  | " + l))));

        internal static string Image(Texture image) => "[image " + (image != null ? image.name : "none") + "]";

        internal static void Emit(string item)
        {
            if (groups.Count > 0 && groups.Peek()) row.Add(item);
            else AddLine(item);
        }

        static void AddLine(string text)
        {
            foreach (string l in (text ?? "").Split('\n')) lines.Add(new string(' ', indent * 2) + l);
        }

        internal static void Flush()
        {
            if (row.Count > 0) AddLine(string.Join("  ", row));
            row.Clear();
        }

        internal static void Begin(bool horizontal)
        {
            if (!horizontal) Flush();
            groups.Push(horizontal);
        }

        internal static void End()
        {
            if (groups.Count > 0) groups.Pop();
            if (groups.Count == 0 || !groups.Peek()) Flush();
        }

        internal static void BeginWindow(string title)
        {
            Flush();
            AddLine("+-- window " + title);
            indent++;
        }

        internal static void EndWindow()
        {
            Flush();
            indent--;
        }

        internal static bool Clicked(string label)
        {
            if (click == null || click.Value.label != label) return false;
            var c = click.Value;
            c.seen++;
            click = c.seen == c.n ? null : c;
            return c.seen == c.n;
        }

        // Typed text replaces the content of the focused field, or of the first field drawn when
        // no field drawn on the last pass has the focus.
        internal static string Field(string text)
        {
            string name = nextName;
            nextName = null;
            fieldNames.Add(name);
            bool target = focus != null && lastFieldNames.Contains(focus) ? name == focus : fieldIndex == 0;
            fieldIndex++;
            if (typed != null && target)
            {
                text = typed;
                typed = null;
            }
            Emit("[field" + (name != null && name == focus ? "*" : "") + ": " + text + "]");
            return text;
        }
    }
}
