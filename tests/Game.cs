// Runs the game as the host does, with its output kept for the tests to read, and the game's
// posts sent to one remote-script stand-in for the whole run.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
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
        session = new Session(webView);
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

    // A new user in the 3D world with the opening text closed.
    public static Game InWorld(bool webView = false) =>
        new Game(webView).Do(Message("NewUser", ("username", "ann")), Message("ShowingGamePlayer"), "key Return");
}
