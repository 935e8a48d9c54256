// The host's commands: one typed line stands for what a player, a page or the engine would
// deliver (a page post, a message, keys, clicks, typing, trigger, collision and mouse events,
// time passing), or asks what the scene holds (the screen, where an object is, its fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>
/// Runs a scene and turns each typed line into one engine action or one query. The constructor
/// resets the engine, registers both scenes, loads scene 0 and runs one frame. Execute splits a
/// line into a command and its rest, dispatches it, and advances frames after actions so their
/// effects show. Object names resolve through Find, trigger events fall back to the active player
/// through Other, and Inspect and Show turn components into text. All output goes through
/// Engine.Output.
/// </summary>
public class Session
{
    public Session(bool webView)
    {
        Engine.Reset();
        GameScene.Register(webView);
        Engine.LoadScene(0);
        Engine.Frame();
    }

    static void Say(string text) => Engine.Output(text);

    public void Execute(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are skipped, so command scripts can hold comments.
        if (line == "" || line.StartsWith("#")) return;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        // rest keeps its inner spacing for page, send and type, while args splits it into words
        // with Words.
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        List<string> args = Words(rest);
        try
        {
            switch (command)
            {
                // Actions advance one frame and click advances two. key leaves framing to
                // Engine.Key, wait runs Engine.Run for the given seconds (read with invariant
                // culture, so "0.5"), and show, where and inspect run no frame.
                case "page": Page(rest); Engine.Frame(); break;
                case "send": Send(rest); Engine.Frame(); break;
                case "key": Key(rest); break;
                case "hold": Engine.Hold(Input.KeyFromName(rest)); Engine.Frame(); break;
                case "release": Engine.Release(Input.KeyFromName(rest)); Engine.Frame(); break;
                case "type": Gui.Type(rest); Engine.Frame(); break;
                case "click": Click(args); Engine.Frame(); Engine.Frame(); break;
                // The first argument names the trigger object; the optional second names the other
                // collider, otherwise the active player is used.
                case "enter": Physics(Engine.Trigger("OnTriggerEnter", Find(args[0]), Other(args))); break;
                case "stay": Physics(Engine.Trigger("OnTriggerStay", Find(args[0]), Other(args))); break;
                case "exit": Physics(Engine.Trigger("OnTriggerExit", Find(args[0]), Other(args))); break;
                case "hit": Physics(Engine.Collide("OnCollisionEnter", Find(args[0]), Find(args[1]))); break;
                case "mouse": Engine.Mouse(Find(args[0]), args[1] == "down"); Engine.Frame(); break;
                case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "show": Gui.Print(); break;
                // Words are rejoined, so where Wolf 1 and where "Wolf 1" both look up "Wolf 1".
                case "where": Where(Find(string.Join(" ", args))); break;
                case "inspect": Inspect(Find(string.Join(" ", args))); break;
                default: Say("[host] unknown command: " + command); break;
            }
        }
        catch (HostError e)
        {
            Say("[host] " + e.Message);
        }
        catch (ArgumentOutOfRangeException)
        {
            Say("[host] missing arguments for " + command);
        }
    }

    class HostError : Exception
    {
        public HostError(string message) : base(message) { }
    }

    // Words of a line; double quotes hold names with spaces.
    static List<string> Words(string text)
    {
        // Splits on spaces, with double quotes holding a name with spaces: "Wolf 1" Hips gives
        // ["Wolf 1", "Hips"].
        var words = new List<string>();
        for (int i = 0; i < text.Length;)
        {
            if (text[i] == ' ') { i++; continue; }
            int end;
            if (text[i] == '"')
            {
                end = text.IndexOf('"', i + 1);
                // A quote that is never closed takes the rest of the line.
                if (end < 0) end = text.Length;
                words.Add(text.Substring(i + 1, end - i - 1));
                i = end + 1;
            }
            else
            {
                end = text.IndexOf(' ', i);
                if (end < 0) end = text.Length;
                words.Add(text.Substring(i, end - i));
                i = end;
            }
        }
        return words;
    }

    // send <object> <method> [arg]: the argument is the rest of the line, as it is.
    static void Send(string rest)
    {
        List<string> words = Words(rest);
        // The target is rebuilt as it was typed, so its exact length can be cut off. send "Game
        // Data" Load {"a": 1} gives method Load and arg {"a": 1}, unsplit.
        string target = rest.StartsWith("\"") ? "\"" + words[0] + "\"" : words[0];
        string tail = rest.Substring(target.Length).TrimStart();
        int space = tail.IndexOf(' ');
        string method = space < 0 ? tail : tail.Substring(0, space);
        // With no argument after the method, null is sent.
        string arg = space < 0 ? null : tail.Substring(space + 1).Trim();
        Find(words[0]).SendMessage(method, arg);
    }

    /// <summary>
    /// Tries Engine.Find with false, then with true, and throws HostError when neither finds the
    /// name.
    /// </summary>
    static GameObject Find(string name) =>
        Engine.Find(name, false) ?? Engine.Find(name, true) ?? throw new HostError("no object named " + name);

    // The other collider of a trigger event: the one named, or the active player.
    static GameObject Other(List<string> args)
    {
        if (args.Count > 1) return Find(args[1]);
        // Returns the first object found by tag, in the order Player, level0player, horse.
        return new[] { "Player", "level0player", "horse" }.Select(GameObject.FindWithTag).FirstOrDefault(g => g != null)
            ?? throw new HostError("no active player");
    }

    static void Physics(string refused)
    {
        // Engine.Trigger and Engine.Collide return a reason when no event was sent, or null; a
        // frame runs either way.
        if (refused != null) Say("[host] no event: " + refused);
        Engine.Frame();
    }

    // What the current page posts through the browser bridge.
    static void Page(string post)
    {
        Browser browser = UnityEngine.Object.FindObjectOfType<Browser>();
        WebViewObject webView = UnityEngine.Object.FindObjectOfType<WebViewObject>();
        // The embedded browser gets the post first. If there is none, or its call returns false,
        // the WebViewObject gets it, and the error is raised only when there is no WebViewObject.
        if (browser != null && browser.CallFromPage("zfBrowserUnityCall", post)) return;
        if (webView != null) webView.CallFromPage(post);
        else throw new HostError("no page is listening");
    }

    static void Key(string spec)
    {
        // The part before the first + is the key, and later parts are modifiers: a+shift+control
        // presses a with LeftShift and LeftControl, and any other modifier is read as a key name.
        string[] parts = spec.Split('+');
        var modifiers = parts.Skip(1).Select(m => m.ToLowerInvariant() == "shift" ? KeyCode.LeftShift
            : m.ToLowerInvariant() == "control" ? KeyCode.LeftControl : Input.KeyFromName(m)).ToArray();
        Engine.Key(Input.KeyFromName(parts[0]), modifiers);
    }

    // click <label> [n]: a quoted label may end in a number; otherwise a last number is n.
    static void Click(List<string> args)
    {
        int n = 1;
        // A trailing number is taken as n only when there is more than one word: click Next 2
        // gives "Next" with n 2, while click "Step 2" keeps the label "Step 2" with n 1.
        if (args.Count > 1 && int.TryParse(args[args.Count - 1], out int last))
        {
            n = last;
            args = args.Take(args.Count - 1).ToList();
        }
        Gui.Click(string.Join(" ", args), n);
    }

    static void Where(GameObject g)
    {
        // Prints the world position and the heading about the vertical axis in whole degrees.
        Say("[where] " + g.name + " at " + g.transform.position + " facing " + g.transform.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture) +
            "°" + (g.activeInHierarchy ? "" : " (inactive)"));
    }

    static void Inspect(GameObject g)
    {
        Say("[inspect] " + g.name + " tag " + g.tag + (g.activeInHierarchy ? "" : " (inactive)"));
        foreach (Component c in g.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            // Components whose type comes from Engine's assembly also list their non-public
            // fields; for other types only public fields are shown.
            bool standIn = c.GetType().Assembly == typeof(Engine).Assembly;
            var values = new List<string>();
            if (c is Behaviour b) values.Add("enabled=" + b.enabled);
            // Walks up the base types until MonoBehaviour, Behaviour or Component, so only the
            // component's own members are listed.
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || standIn) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.Name.Contains("<"))
                        values.Add(f.Name + "=" + Show(f.GetValue(c)));
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (p.GetIndexParameters().Length == 0 && p.CanRead)
                        values.Add(p.Name + "=" + Show(p.GetValue(c)));
            }
            Say("  " + c.GetType().Name + ": " + string.Join(", ", values));
        }
    }

    static string Show(object v)
    {
        switch (v)
        {
            case null: return "null";
            // Matched before UnityEngine.Object, so a material prints its own text instead of its
            // name.
            case Material m: return m.ToString();
            // A Unity object that tests false prints "destroyed".
            case UnityEngine.Object o: return o ? o.name : "destroyed";
            // Matched before IEnumerable, so a string prints quoted and not as a list of
            // characters.
            case string s: return "\"" + s + "\"";
            // Up to three decimals: 0.05 prints "0.05", 2.2 prints "2.2" and 1/3 prints "0.333".
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case IDictionary d: return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Show(k) + ": " + Show(d[k]))) + "}";
            // Lists show at most their first 12 items.
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Take(12).Select(Show)) + "]";
            // Classes with no namespace print their public fields, each shown through this same
            // method.
            case object o when o.GetType().IsClass && o.GetType().Namespace == null:
                return "{" + string.Join(", ", o.GetType().GetFields().Select(f => f.Name + "=" + Show(f.GetValue(o)))) + "}";
            default: return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
