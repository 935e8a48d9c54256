// The start: the Unity player's part for this game. It loads scene 0, then reads one command a
// line from standard input (see Session) and prints what the game logs, what the browser is told
// and the GUI screen when it changes. --webview puts the game on the WebViewObject back-end.
using System;
using System.Linq;

static class Program
{
    static void Main(string[] args)
    {
        var session = new Session(args.Contains("--webview"));
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            if (line.Trim() == "quit") break;
            Console.WriteLine("> " + line);
            session.Execute(line);
        }
    }
}
