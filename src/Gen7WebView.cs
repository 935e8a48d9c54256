/*
 * Hosts an HTML page inside one of two web views and passes calls between it and Unity. The view
 * is either the ZenFulcrum Browser found among this object's children or a shared WebViewObject,
 * chosen by useZFBrowser. Awake picks or creates the view, Start loads the chosen URL and wires
 * the ZF callbacks, then raises OnViewCreated. Calls from Unity to the page are built as
 * JavaScript strings with escaped arguments and run in the active view. Messages from the page
 * arrive as JSON in CallbackFromJS and go to handlers registered with BindCall, chosen by name and
 * argument count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;

public class Gen7WebView : MonoBehaviour {


    /// <summary>
    /// Used by Start unless useAlternativeUrl is set. It is either an address starting with http or
    /// a path under the streaming assets folder. LoadURL overwrites it with the file URL when no
    /// view exists.
    /// </summary>
    public string Url;

    public string demoUrl;

    /// <summary>
    /// When set, Start loads alternativeNewUserUrl instead of Url.
    /// </summary>
    public bool useAlternativeUrl;
    public string alternativeNewUserUrl;
    public string alternativeOldUserUrl;

    /// <summary>
    /// Set by Awake only when useZFBrowser is false. The null checks on it in Start, SetVisibility
    /// and LoadURL decide which view gets the call.
    /// </summary>
    WebViewObject webViewObject;

    /// <summary>
    /// Must be settled before Awake, since Awake fills only the field for the chosen view and
    /// leaves the other null.
    /// </summary>
    public bool useZFBrowser;
    Browser zfBrowser;
  

    public delegate void OnViewCreated_(Gen7WebView view);
    public delegate void OnFinishLoad_(int frameId, string validatedPath, bool isMainFrame, int statusCode);
    public delegate void ReadyForBindings_(int frameId, string path, bool isMainFrame);
    public delegate void OnPageLoad_();


    /// <summary>
    /// OnViewCreated is raised by Start and OnPageLoad by PageLoadFromJS.
    /// </summary>
    public ReadyForBindings_ ReadyForBindings;
    public OnViewCreated_ OnViewCreated;
    public OnFinishLoad_ FinishLoad;
    public OnPageLoad_ OnPageLoad;



    bool receivesInput = false;
    public bool ReceivesInput {
        get {
            return receivesInput;
        }
        set {
            receivesInput = value;
        }
    }

    /// <summary>
    /// The URL chosen by Start, kept so the load step can test whether it is a remote address.
    /// </summary>
    string effectiveUrl;


    /// <summary>
    /// Runs before Start, so the view exists by the time Start loads into it. In ZF mode the
    /// Browser must already be a child of this object.
    /// </summary>
    void Awake() {
        if (useZFBrowser == true) {
            zfBrowser = gameObject.GetComponentInChildren<Browser>();

            webViewObject = null;
        }
        else {
            zfBrowser = null;

            // A WebViewObject created by an earlier Gen7WebView is reused. Init is skipped for it,
            // so its JavaScript callbacks stay bound to the handlers of the instance that created
            // it.
            WebViewObject existingViewObject = FindObjectOfType<WebViewObject>();
            if (existingViewObject != null) {
                webViewObject = existingViewObject;
            }
            else {
                GameObject container = new GameObject("WebViewObject");
                webViewObject = container.AddComponent<WebViewObject>();

                // The new view survives scene loads, which is what lets a later Gen7WebView find
                // and reuse it above.
                DontDestroyOnLoad(webViewObject);

                // Routes page messages to CallbackFromJS, errors to ErrorFromJS and load events to
                // PageLoadFromJS.
                webViewObject.Init(CallbackFromJS, false, "", ErrorFromJS, PageLoadFromJS, true);
                webViewObject.SetMargins(0, 0, 0, 0);
                // Applies any visibility SetVisibility stored before a view existed; otherwise
                // uses the default of true.
                webViewObject.SetVisibility(initiallyVisible);
            }
        }
    }




    /// <summary>
    /// This coroutine finishes in its first step: it hooks ZF events, loads the effective URL and
    /// raises OnViewCreated. OnViewCreated therefore fires once the load has been requested, not
    /// when the page has finished loading.
    /// </summary>
    IEnumerator Start() {

        if (useZFBrowser == true) {
            // The page reaches Unity by calling zfBrowserUnityCall with a JSON string as its first
            // argument. That string goes to the same CallbackFromJS dispatcher the other view
            // uses.
            zfBrowser.RegisterUnityCallback("zfBrowserUnityCall", (args) => {
                string call = args[0];
                CallbackFromJS(call);
            });
            // ZF loads reuse PageLoadFromJS with an empty message. That method skips its script
            // injection in ZF mode, so only the log and OnPageLoad run.
            zfBrowser.onLoad += (args) => {
                PageLoadFromJS("");
            };

        }


        if (useAlternativeUrl == true) {

            effectiveUrl = alternativeNewUserUrl;
        }
        else {
            effectiveUrl = Url;

            Debug.LogFormat("Effective URL is {0}", effectiveUrl);
        }


        // Addresses starting with http are loaded directly, with only spaces encoded as %20.
        // Anything else is treated as a streaming assets path.
        if (effectiveUrl.StartsWith("http")) {
            if (webViewObject) {
                webViewObject.LoadURL(effectiveUrl.Replace(" ", "%20"));
            }
            else if (useZFBrowser == true) {
                zfBrowser.LoadURL(effectiveUrl.Replace(" ", "%20"), true);
            }
        }
        else {
            // LoadURL maps the relative path to a file URL or to the localGame scheme, depending
            // on the view.
            LoadURL(effectiveUrl);
        }


        if (OnViewCreated != null) {
            OnViewCreated(this);
        }

        yield break;
    }

    void Update() {
    }

    public void Initialize() {
    }


    #region JavaScriptBridge

    /// <summary>
    /// There is one table per argument count, so CallbackFromJS can pick the table from the length
    /// of the args array. The same name may be bound once in each table.
    /// </summary>
    Dictionary<string, System.Action> callsZeroArgs = new Dictionary<string, Action>();
    Dictionary<string, System.Action<string>> callsOneArg = new Dictionary<string, Action<string>>();
    Dictionary<string, System.Action<string, string>> callsTwoArgs = new Dictionary<string, Action<string, string>>();


    /// <summary>
    /// Binding a name already in the table replaces the earlier handler.
    /// </summary>
    public void BindCall(string callName, Action func) {

        callsZeroArgs[callName] = func;
    }

    public void BindCall(string callName, Action<string> func) {

        callsOneArg[callName] = func;
    }

    public void BindCall(string callName, Action<string, string> func) {

        callsTwoArgs[callName] = func;
    }

    public void Load(string url) {
        Debug.Log("Loading url: " + url);
        LoadURL(url);
    }

    /// <summary>
    /// If the page has not yet defined engine, the event name and function are parked in
    /// window.earlyUnityTriggerEvent for the page to read later. Each parked call replaces the
    /// previous one.
    /// </summary>
    public void TriggerEvent(string evt, string function) {
        var js = string.Format(@"
              if (typeof(engine) !== ""undefined"") {{
                engine.triggerEvent(""{0}"", ""{1}"");
      }}
        else {{
          console.log(""engine was undefined when trying to trigger event: "" + ""{0}"");
          window.earlyUnityTriggerEvent = [];
          earlyUnityTriggerEvent[0] = ""{0}"";
          earlyUnityTriggerEvent[1] = ""{1}"";
      }}
           ", JSString(evt), JSString(function));

        // In ZF mode the script's result is only logged; on the WebViewObject path no result is
        // read.
        if (useZFBrowser == true) {
            zfBrowser.EvalJS(js, "scripted command")
            .Then((JSONNode ret) => {
          Debug.Log("Result: " + ret);
        })
            .Done()
            ;
        }
        else {
            webViewObject.EvaluateJS(js);
        }
    }

    /// <summary>
    /// Unlike the other overloads, this one only logs when engine is undefined and does not park
    /// the call.
    /// </summary>
    public void TriggerEvent(string evt, string function, string arg1) {
        var js = string.Format(@"
              if (typeof(engine) !== ""undefined"") {{
                engine.triggerEvent(""{0}"", ""{1}"", ""{2}"");
      }}
       else {{
          console.log(""engine was undefined when trying to trigger event: "" + ""{0}"");
      }}
           ", JSString(evt), JSString(function), JSString(arg1));


        if (useZFBrowser == true) {
            zfBrowser.EvalJS(js, "scripted command")
            .Then((JSONNode ret) => {
          Debug.Log("Result: " + ret);
        })
            .Done()
            ;
        }
        else {
            webViewObject.EvaluateJS(js);
        }
    }

    /// <summary>
    /// When engine is missing, all five values are parked in window.earlyUnityTriggerEvent in the
    /// order evt, function, arg1, arg2, arg3.
    /// </summary>
    public void TriggerEvent(string evt, string function, string arg1, string arg2, string arg3) {
        var js = string.Format(@"
           console.log(""engine was defined when trying to trigger event: "" + ""{0}"");
             if (typeof(engine) !== ""undefined"") {{
                engine.triggerEvent(""{0}"", ""{1}"", ""{2}"", ""{3}"", ""{4}"");
      }}
      else {{
          console.log(""engine was undefined when trying to trigger event: "" + ""{0}"");
          window.earlyUnityTriggerEvent = [];
          earlyUnityTriggerEvent[0] = ""{0}"";
          earlyUnityTriggerEvent[1] = ""{1}"";
          earlyUnityTriggerEvent[2] = ""{2}"";
          earlyUnityTriggerEvent[3] = ""{3}"";
          earlyUnityTriggerEvent[4] = ""{4}"";
      }}
            ", JSString(evt), JSString(function), JSString(arg1), JSString(arg2), JSString(arg3));


        if (useZFBrowser == true) {
            zfBrowser.EvalJS(js, "scripted command")
            .Then((JSONNode ret) => {
          Debug.Log("Result: " + ret);
        }).Done()
            ;


            Debug.LogFormat("In TriggerEvent, evaluating js string: {0}", js);
        }
        else {
            webViewObject.EvaluateJS(js);
        }
    }

    /// <summary>
    /// function is written into the script unquoted, so it must be a JavaScript expression naming a
    /// callable in the page. All four arguments are passed as strings, with unused ones as empty
    /// strings.
    /// </summary>
    public void CallWindowFunction(string function, string arg1 = "", string arg2 = "", string arg3 = "", string arg4 = "") {
        var js = string.Format(@"
console.log(""Unity is calling window function {0}"");
console.log(""In window, {0} has type "" + typeof({0}));
{0}(""{1}"", ""{2}"", ""{3}"", ""{4}"");", function, JSString(arg1), JSString(arg2), JSString(arg3), JSString(arg4));

        if (useZFBrowser == true) {
            zfBrowser.EvalJS(js, "scripted command")
            .Then((JSONNode ret) => {
          Debug.Log("Result: " + ret);
        })
            .Done()
            ;


            Debug.LogFormat("In CallWindowFunction, evaluating js string: {0}", js);
        }
        else {
            webViewObject.EvaluateJS(js);
        }
    }

    public void LogMessageInHTMLWindow(string msg) {
        // The message goes through JSString so quotes or newlines in it cannot end the JavaScript
        // string early.
        var js = string.Format(@"console.log(""Message from  Unity: {0}"");", JSString(msg));

        if (useZFBrowser == true) {
            zfBrowser.EvalJS(js, "scripted command")
            .Then((JSONNode ret) => {
          Debug.Log("Result: " + ret);
        })
            .Done()
            ;


            Debug.LogFormat("In CallWindowFunction, evaluating js string: {0}", js);
        }
        else {
            webViewObject.EvaluateJS(js);
        }
    }


    // The text as it stands inside a double-quoted JavaScript string.
    static string JSString(string text) {
        // Backslashes are doubled first, so the backslashes added by the later replacements are
        // not doubled again. Example: the text say "hi" becomes say \"hi\".
        return text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
    }

    public void SetFocus() {
    }

    #endregion


    bool initiallyVisible = true;
    /// <summary>
    /// Applies to whichever view exists. Before any view is set up, it only stores the value for
    /// Awake to use when it creates the WebViewObject.
    /// </summary>
    public void SetVisibility(bool v) {
        if (webViewObject) {
            Debug.Log("Called SetVisibility on webViewObject, v = " + v);
            webViewObject.SetVisibility(v);
        }
        else if (useZFBrowser == true) {
            // The Browser's parent must carry an AudioListener and have a RawImage among its
            // children. Toggling the image hides or shows the page without unloading it.
            Transform browserFrame = zfBrowser.transform.parent;

            browserFrame.GetComponentInChildren<UnityEngine.UI.RawImage>().enabled = v;
            browserFrame.GetComponent<AudioListener>().enabled = v;
        }
        else {
            initiallyVisible = v;
        }

    }


    public void LoadURL(string url) {

        string path = Path.Combine(Application.streamingAssetsPath, url);
        string newUrl = "file://" + path.Replace(" ", "%20");

        if (webViewObject) {
            Debug.Log("Loading URL: " + newUrl);
            webViewObject.LoadURL(newUrl);
        }
        else if (useZFBrowser == true) {
            Debug.Log("Loading URL: localGame://" + url);
            // ZF takes the raw relative path under the localGame scheme instead of a file URL.
            zfBrowser.LoadURL("localGame://" + url, true);
        }
        else {
            Debug.Log("Not loading " + url);
            // With no view, the file URL is stored in Url instead of being loaded.
            this.Url = newUrl;
        }
    }


    /// <summary>
    /// Expects a JSON object such as {"call":"save","args":["slot1"]}. The args count picks the
    /// table, so this example runs the one-argument handler bound to save with slot1.
    /// </summary>
    void CallbackFromJS(string msg) {
        Debug.Log(string.Format("CallFromJS[{0}]", msg));

        try {

            SimpleJSON.JSONNode obj = SimpleJSON.JSON.Parse(msg);

            Debug.Log("Parsed message, got JSONNode: " + obj);

            SimpleJSON.JSONObject jObj = obj as SimpleJSON.JSONObject;

            Debug.Log("Getting call");

            string call = jObj["call"].Value;

            Debug.Log("Getting args");

            SimpleJSON.JSONArray args = jObj["args"].AsArray;

            int num_args = args.Count;

            Debug.LogFormat("Calling {0} from CallbackFromJS", call);
            // Counts above two match no case, so such calls do nothing.
            switch (num_args) {
                case 0:
                    callsZeroArgs[call]();
                    break;
                case 1:
                    callsOneArg[call](args[0].Value);
                    break;
                case 2:
                    callsTwoArgs[call](args[0].Value, args[1].Value);
                    break;
            }
        }
        catch (Exception e) {
            // Failures end here and are only logged, including a message that is not an object
            // with call and args, or a name with no handler for that argument count.
            Debug.LogFormat("Caught exception {0}", e);

            Debug.Log("Could not figure out msg in CallbackFromJS: " + msg);
        }
    }

    void ErrorFromJS(string msg) {
        Debug.Log(string.Format("CallOnError[{0}]", msg));
    }


    void PageLoadFromJS(string msg) {
        Debug.Log(string.Format("CallOnLoaded[{0}]", msg));


        // Runs on every WebViewObject page load, since navigation drops earlier scripts. It
        // defines window.Unity.call, which posts through the unityControl WebKit message handler
        // when present and otherwise navigates to a unity: URL carrying the message.
        if (useZFBrowser == false) {
            webViewObject.EvaluateJS(@"
         if (window && window.webkit && window.webkit.messageHandlers && window.webkit.messageHandlers.unityControl) {
           window.Unity = {
             call: function(msg) {
               window.webkit.messageHandlers.unityControl.postMessage(msg);
             }
           }
         } else {
           window.Unity = {
             call: function(msg) {
               window.location = 'unity:' + msg;
             }
           }
         }
       ");
        }


        // OnPageLoad fires once and is then cleared, so a caller must assign it again to hear the
        // next load.
        if (OnPageLoad != null) {
            Debug.Log("About to call OnPageLoad");
            OnPageLoad();
            OnPageLoad = null;
        }
        else {
            Debug.Log("OnPageLoad is null; not calling.");
        }
    }
}
