// Stand-in for the game's remote PHP script (the game server that stores the game state). It
// listens on 127.0.0.1 and takes the form posts the game and its pages send, whatever URL they
// name: requests reach it through the standard http_proxy setting, in proxy form. It keeps the
// last state posted for each user, prints each post with its fields and answers what it did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RemoteScript
{
    public class RemoteScriptServer : IDisposable
    {
        readonly TcpListener listener;
        readonly Dictionary<string, string> states = new Dictionary<string, string>();
        readonly Action<string> print;

        public RemoteScriptServer(int port, Action<string> print)
        {
            this.print = print;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        // When set, every post is answered with this status, as a failing script would.
        public int FailWith { get; set; }

        public string StateOf(string user)
        {
            lock (states) return states.TryGetValue(user, out string s) ? s : null;
        }

        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                using (client)
                {
                    try { Answer(client.GetStream()); }
                    catch (IOException) { }
                }
            }
        }

        // One HTTP/1.1 request per connection: the request line, the headers, then a body of
        // Content-Length bytes.
        void Answer(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.UTF8);
            string first = reader.ReadLine();
            if (string.IsNullOrEmpty(first)) return;
            string[] request = first.Split(' ');
            int length = 0;
            for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15).Trim());
            var body = new char[length];
            for (int read = 0; read < length;) read += reader.Read(body, read, length - read);
            var fields = new string(body).Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .Select(kv => (name: WebUtility.UrlDecode(kv[0]), value: kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : ""))
                .ToList();
            print("[server] " + string.Join(" ", request.Take(2)) + " " + string.Join(" ", fields.Select(f => f.name + "=" + f.value)));
            string reply;
            int status = FailWith;
            if (status != 0) reply = "failing on purpose";
            else
            {
                status = 200;
                string action = fields.FirstOrDefault(f => f.name == "action").value;
                string user = fields.FirstOrDefault(f => f.name == "userid").value;
                string state = fields.FirstOrDefault(f => f.name == "jsondata").value;
                if (action == "save-db-state" && user != null && state != null)
                {
                    lock (states) states[user] = state;
                    reply = "saved the state of " + user;
                }
                else reply = "received " + fields.Count + " fields";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Error") +
                "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose() => listener.Stop();
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            using var server = new RemoteScriptServer(port, line => Console.WriteLine(line));
            Console.WriteLine("[server] remote script stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
