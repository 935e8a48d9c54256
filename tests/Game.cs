// Runs the game as the host does, with its output kept for the tests to read, and the game's
// posts sent to one remote-script stand-in for the whole run.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using RemoteScript;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
    public static readonly RemoteScriptServer Server;
    public static readonly List<string> ServerLog = new List<string>();

    static Game()
    {
        Server = new RemoteScriptServer(0, line => { lock (ServerLog) ServerLog.Add(line); });
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Server.Port);
    }

    public readonly List<string> Log = new List<string>();
    readonly Session session;

    public Game(bool webView = false)
    {
        Engine.Output = Log.Add;
        lock (ServerLog) ServerLog.Clear();
        FreshStatics();
        session = new Session(webView);
    }

    // The game's static fields as a new run of the program has them.
    static void FreshStatics()
    {
        Arrow.ResetArrowsFired();
        WolfKill.deadWolfCount = 0;
        typeof(WebPlayerMessageScript).GetField("resumeHook", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(GameHUD).GetField("passedScreen", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    public Game Do(params string[] lines)
    {
        foreach (string line in lines) session.Execute(line);
        return this;
    }

    public string Text => string.Join("\n", Log);
    public string Screen => Gui.Screen;

    public static string ServerText
    {
        get { lock (ServerLog) return string.Join("\n", ServerLog); }
    }

    // The host line for a page post of WebPlayerMessage with a messageID and other fields.
    public static string Message(string id, params (string key, object value)[] fields)
    {
        var message = new Dictionary<string, object> { ["messageID"] = id };
        foreach (var (key, value) in fields) message[key] = value;
        return Call("WebPlayerMessage", JsonSerializer.Serialize(message));
    }

    public static string Call(string call, params string[] args) =>
        "page " + JsonSerializer.Serialize(new { call, args });

    public static GameState State => GameState.TheState();
    public static T Get<T>(string name) => Engine.Find(name, true).GetComponent<T>();
    public static GameObject Obj(string name) => Engine.Find(name, true);
    public static GameObject Player => Obj("First Person Controller");

    public static GameObject Level0Player => Obj("Level 0 First Person Controller");

    // Lines that wait for the bow to be ready, fire and hit the target with the arrow.
    public static string[] Shoot(string target) => new[] { "wait 5.1", "key LeftControl", "hit \"" + target + "\" \"Arrow(Clone)\"" };

    public static bool Shown(string name) => Obj(name).GetComponent<Renderer>().enabled;

    // A new user in the 3D world with the opening text closed.
    public static Game InWorld(bool webView = false) =>
        new Game(webView).Do(Message("NewUser", ("username", "ann")), Message("ShowingGamePlayer"), "key Return");

    // The 3D world at the start of a stage, its text closed.
    public static Game AtStage(string startMessage) => InWorld().Do(Message(startMessage), "key Return");
}
