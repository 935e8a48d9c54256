/*
 * Bridges Unity and an in-game HTML view: it keeps one web view object alive across scene loads,
 * binds named page-side calls to C# handlers, and lets game code load pages and call window
 * functions in the page. Window calls made while a page is still loading are chained onto the
 * pageLoaded delegate and run once the page calls Loaded7GenDocument or ExecuteOnPageLoad.
 * Database requests from the page are passed to DatabaseAccess, and the page is then told to run
 * its callback.
 */
using UnityEngine;

public class CoherentMessages : MonoBehaviour
{
    public Gen7WebView webview;
	private string pathPrefix = "html/";
	private delegate void PageLoaded();
	/// <summary>
	/// Multicast chain of queued window-function calls. It is invoked once and then set back to
	/// null.
	/// </summary>
	private PageLoaded pageLoaded;

	/// <summary>
	/// Starts true, so window calls made before the first LoadPage run at once instead of being
	/// queued.
	/// </summary>
	private bool isPageLoaded = true;

	private static GameObject coherentMessagesObj;

    void Start()
    {
        if (webview == null)
        {
            webview = GetComponent<Gen7WebView>();
        }
        ViewCreated(webview);
    }

    void Awake()
    {
        // Only the first instance is kept and marked to survive scene loads; any later copy
        // destroys its own game object.
        if (coherentMessagesObj == null)
        {
            Debug.Log("Initializing web view");
            DontDestroyOnLoad(gameObject);
            coherentMessagesObj = gameObject;
            webview = GetComponent<Gen7WebView>();
        }
        else
        {
            Debug.Log("Web view already exists; destroying this one.");
            Destroy(gameObject);
        }
    }

    // Process messages from browser to Unity
    void CallWebPlayerMessage(string msg)
    {
        GameController.controller.WebPlayerMessage(msg);
    }

    public void SetVisibility(bool v)
    {
        webview.SetVisibility(v);
    }

    void ViewCreated(Gen7WebView view)
    {

        // Every name passed to BindCall below is a name that page script can call to reach the
        // matching C# handler.
        webview.Initialize();
        view.SetFocus();

        // Give the browser input
        webview.ReceivesInput = true;

        // Attach listener function
        webview.FinishLoad += new Gen7WebView.OnFinishLoad_(PageLoadHandler);

        Debug.Log("-----------View Created Called---------------");

        // Bind C# function call to Unity
        webview.BindCall("WebPlayerMessage", new System.Action<string>(CallWebPlayerMessage));
        webview.BindCall("TestMessage", new System.Action(TestMessage));

        webview.BindCall("ExecuteOnPageLoad", new System.Action(ExecuteOnPageLoad));

        webview.BindCall("GoToExternalURL", new System.Action<string>(GoToExternalURL));
        webview.BindCall("Loaded7GenDocument", new System.Action(Loaded7GenDocument));
        webview.BindCall("LogFromWeb", new System.Action<string>(DatabaseAccess.DoLogFromWeb));

        webview.BindCall("QueueDatabaseAccessTask", new System.Action<string, string>(QueueDatabaseAccessTask));
        webview.BindCall("QueueDatabaseAccessWithFieldsTask", new System.Action<string, string>(QueueDatabaseAccessWithFieldsTask));
        webview.BindCall("SendVersionNumberToWebPage", new System.Action(SendVersionNumberToWebPage));
    }

    private void Loaded7GenDocument()
    {
        Debug.Log("Loaded7GenDocument");
        isPageLoaded = true;
        ExecuteOnPageLoad();
    }

    void TestMessage()
    {
        print("Executed TestMessage");
    }
    void GoToExternalURL(string url)
    {
        Application.OpenURL(url);
    }

    void QueueDatabaseAccessTask(string url, string payload)
    {
        Debug.Log("Called QueueDatabaseAccessTask");
        DatabaseAccess.DoAddDatabaseTask(url, payload);
        // The page's ExecuteDBAccessCallback runs right after the task is queued, not after the
        // request finishes. DatabaseAccess sends the request later from its own Update.
        webview.TriggerEvent("CallWindowFunction", "ExecuteDBAccessCallback");
    }

    void QueueDatabaseAccessWithFieldsTask(string url, string payload)
    {
        Debug.Log("Called QueueDatabaseAccessTask");
        DatabaseAccess.DoAddDatabaseTaskWithJSONFields(url, payload);
        webview.TriggerEvent("CallWindowFunction", "ExecuteDBAccessCallback");
    }


    public void LoadPage(string page)
    {
        isPageLoaded = false;
        // Page paths are relative to the html folder: "menu.html" loads "html/menu.html".
        webview.Load(pathPrefix + page);
    }

    public void LoadPageAndRunFunction(string page, string function, string arg1 = "", string arg2 = "", string arg3 = "")
    {
        isPageLoaded = false;
        // The call is registered before Load starts, so it is already in the chain when the page
        // reports that it has loaded.
        RunWhenPageLoaded(function, arg1, arg2, arg3);
        webview.Load(pathPrefix + page);
    }

    public void RunFunctionOnCurrentPage(string function, string arg1 = "", string arg2 = "", string arg3 = "")
    {
        // While a load is pending, the call is added to the chain instead of being sent to a page
        // that is not ready.
        if (isPageLoaded)
        {
            Debug.Log("Calling window function " + function + " with arg: " + arg1);
            webview.CallWindowFunction(function, arg1, arg2, arg3);
        } else
        {
            RunWhenPageLoaded(function, arg1, arg2, arg3);
            Debug.Log("Queued function " + function + " to run when web page loaded.");
        }
    }

    public void ExecuteOnPageLoad()
    {
        Debug.LogFormat("pageLoaded is {0}", pageLoaded == null ? "null" : "not null");
        if (pageLoaded != null)
        {
            webview.LogMessageInHTMLWindow("About to execute functions from Unity::ExecuteOnPageLoad");
            pageLoaded();
            // Cleared after one run, so each queued call fires on one page load only.
            pageLoaded = null;
        }
    }

    void PageLoadHandler(int frameId, string validatedPath, bool isMainFrame, int statusCode)
    {
    }

    public void RunWhenPageLoaded(string function, string arg1 = "", string arg2 = "", string arg3 = "")
    {
        // The lambda captures the function name and arguments. Calls run in the order they were
        // registered.
        pageLoaded += () =>
        {
            Debug.Log("Calling window function " + function + " with arg: " + arg1);
            webview.CallWindowFunction(function, arg1, arg2, arg3);
        };
    }

    public void WebViewReceivesFocus(bool focus)
    {
        if (focus)
        {
            webview.ReceivesInput = true;
        } else
        {
            webview.ReceivesInput = false;
        }
    }

    public void SendVersionNumberToWebPage()
    {
        // Sends the build's Application.version string to the page's SetVersionNumber window
        // function.
        webview.TriggerEvent("CallWindowFunction", "SetVersionNumber", Application.version);
    }

}
