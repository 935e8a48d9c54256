// Stand-in for the WebViewObject browser back-end, a renderer this machine lacks. It shows no page:
// Init keeps the game's three callbacks, LoadURL prints the URL and reports the page loaded on the
// next frame, EvaluateJS prints the script, and what the page posts reaches the message callback.
using System;
using System.Collections;
using StandIn;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> onMessage, onError, onLoaded;
    bool visible;

    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
    {
        onMessage = cb;
        onError = err;
        onLoaded = ld;
    }

    public void SetMargins(int left, int top, int right, int bottom) { }
    public void SetVisibility(bool v) => visible = v;

    public void LoadURL(string url)
    {
        Engine.Output("[webview] load " + url);
        StartCoroutine(Loaded(url));
    }

    IEnumerator Loaded(string url)
    {
        yield return null;
        onLoaded?.Invoke(url);
    }

    public void EvaluateJS(string js) =>
        Engine.Output("[webview] run " + string.Join(" ", js.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));

    public void CallFromPage(string message) => onMessage?.Invoke(message);
}
