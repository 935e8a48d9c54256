// Stand-in for ZenFulcrum's embedded browser, a renderer this machine lacks. It shows no page: it
// prints what the game asks of the page (URLs to load, scripts to run), raises onLoad on the frame
// after a load, and keeps the callbacks the page's scripts would call, which the host calls when
// it plays the page's part. The stand-in runs no script, so the promise from EvalJS stays pending.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class JSONNode
    {
        readonly object value;

        public JSONNode(object value) { this.value = value; }

        public JSONNode this[int index] => value is IList<JSONNode> list && index < list.Count ? list[index] : new JSONNode(null);
        public static implicit operator string(JSONNode node) => node.value as string;
        public override string ToString() =>
            value is IList<JSONNode> list ? "[" + string.Join(", ", list) + "]" : value is string s ? "\"" + s + "\"" : value?.ToString() ?? "null";
    }

    public interface IPromise<T>
    {
        IPromise<T> Then(Action<T> onResolved);
        void Done();
    }

    class PendingPromise : IPromise<JSONNode>
    {
        public IPromise<JSONNode> Then(Action<JSONNode> onResolved) => this;
        public void Done() { }
    }

    public class Browser : MonoBehaviour
    {
        readonly Dictionary<string, Action<JSONNode>> callbacks = new Dictionary<string, Action<JSONNode>>();
        public event Action<JSONNode> onLoad;
        string url;

        public void LoadURL(string url, bool force)
        {
            this.url = url;
            Engine.Output("[browser] load " + url);
            StartCoroutine(RaiseOnLoad(url));
        }

        IEnumerator RaiseOnLoad(string url)
        {
            yield return null;
            if (url == this.url) onLoad?.Invoke(new JSONNode(url));
        }

        public IPromise<JSONNode> EvalJS(string script, string scriptName = "")
        {
            Engine.Output("[browser] run " + string.Join(" ", script.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
            return new PendingPromise();
        }

        public void RegisterUnityCallback(string name, Action<JSONNode> callback) => callbacks[name] = callback;

        // The page calls a registered callback with its arguments.
        public bool CallFromPage(string name, params string[] args)
        {
            if (!callbacks.TryGetValue(name, out Action<JSONNode> callback)) return false;
            callback(new JSONNode(args.Select(a => new JSONNode(a)).ToList()));
            return true;
        }
    }
}
