/*
 * Central switch between the 3D world and an HTML view, reachable everywhere through the static
 * GameController.controller. On the first Update it switches to HTML. SwitchTo3DWorld and
 * SwitchToHTML turn the cameras, HUD, background sound, audio listeners and web-view focus in
 * opposite directions, using either the embedded browser or the CoherentMessages view depending on
 * useZFBrowser, and then raise the matching event. The page and function helpers pass through to
 * CoherentMessages, and the ones that load a page also switch to HTML. It also saves the game
 * state to a remote database and restarts the level when lives run out.
 */
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;
using System.Collections.Generic;
using DG.Tweening;


public class GameController : MonoBehaviour {

    public enum ForcePageLoad { No, Yes, NoWaitForPageLoad };

    public delegate void SwitchTo3DWorldEvent();
    public delegate void SwitchToHTMLEvent();

    public Camera firstPersonCamera;
    public GameObject webCameraObj;
    public GameHUD gameHUD;
    public WebPlayerMessageScript webPlayerMessage;
    public bool useZFBrowser = true;

    public BackgroundSound backgroundSound;
    public CoherentMessages coherentMessages;
    public AudioListener characterListener;
    bool gameBeginning = true;

    Camera webCamera;
    AudioListener webListener;

    public SwitchTo3DWorldEvent OnSwitchTo3dWorld;
    public SwitchToHTMLEvent OnSwitchToHTML;

    public Browser zfBrowser;

    /// <summary>
    /// Set in Start, so controller returns null to any caller that runs before this Start.
    /// </summary>
    static GameController singleton;

    // Use this for initialization
    void Start()
    {
        singleton = this;
        webCamera = webCameraObj.GetComponent<Camera>();
        webListener = GetComponent<AudioListener>();
    }

    void Awake ()
    {
        // Done in Awake, so the browser object is already active before Start methods run.
        if (useZFBrowser && zfBrowser != null)
        {
            zfBrowser.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        // Forces windowed mode, undoing any switch to full screen on the next frame.
        if (Screen.fullScreen) Screen.fullScreen = false;
        
        // The switch waits for the first Update, by which point Start has cached webCamera and
        // webListener.
        if (gameBeginning)
        {
            gameBeginning = false;
            SwitchToHTML();
        }

    }

    public void SwitchTo3DWorld()
    {

        Debug.Log("Switching to 3D world");

        firstPersonCamera.enabled = true;
        gameHUD.showHUD = true;
        backgroundSound.StartBackgroundSound();
        characterListener.enabled = true;
        coherentMessages.WebViewReceivesFocus(false);

        // In browser mode the RawImage that shows the browser is hidden too; otherwise the web
        // camera and the CoherentMessages view are hidden.
        if (useZFBrowser)
        {
            zfBrowser.enabled = false;
            zfBrowser.gameObject.GetComponent<UnityEngine.UI.RawImage>().enabled = false;
            webListener.enabled = false;
        } else
        {
            webCamera.enabled = false;
            webListener.enabled = false;
            coherentMessages.SetVisibility(false);
        }

        //This is a good place to load a different page if we want to
        coherentMessages.LoadPage("oyate-movie.html");
        if (OnSwitchTo3dWorld != null) OnSwitchTo3dWorld();
    }

    public void SwitchToHTML()
    {
        if (useZFBrowser)
        {
            Debug.Log("Enabling zfBrowser and RawImage components");
            zfBrowser.enabled = true; 
            zfBrowser.gameObject.GetComponent<UnityEngine.UI.RawImage>().enabled = true;
            webListener.enabled = true;
        } else
        {
            webCamera.enabled = true;
            webListener.enabled = true;
            coherentMessages.SetVisibility(true);
        }

        coherentMessages.WebViewReceivesFocus(true);
        firstPersonCamera.enabled = false;
        gameHUD.showHUD = false;
        backgroundSound.StopBackgroundSound();
        characterListener.enabled = false;
        if (OnSwitchToHTML != null) OnSwitchToHTML();
    }

    public void WebPlayerMessage(string msg)
    {
        webPlayerMessage.WebPlayerMessage(msg);
    }

    public static GameController controller
    {
        get
        {
            return singleton;
        }
    }


    public void LoadPageAndRunFunction(string page, string function, string arg1="", string arg2="", string arg3="")
    {
        coherentMessages.LoadPageAndRunFunction(page, function, arg1, arg2, arg3);
        SwitchToHTML();

    }

    /// <summary>
    /// Always targets oyate-movie.html, so the call also loads that page and shows the HTML view.
    /// </summary>
    public void RunWebFunction(string function, string arg1="", string arg2="", string arg3="")
    {
        LoadPageAndRunFunction("oyate-movie.html", function, arg1, arg2, arg3);
    }

    /// <summary>
    /// Unlike the helpers above, this method and the next one do not switch to HTML.
    /// </summary>
    public void RunWhenPageLoaded(string function, string arg1="", string arg2="", string arg3="")
    {
        coherentMessages.RunWhenPageLoaded(function, arg1, arg2, arg3);
    }

    public void RunFunctionOnCurrentPage(string function, string arg1 = "", string arg2 = "", string arg3 = "")
    {
        coherentMessages.RunFunctionOnCurrentPage(function, arg1, arg2, arg3);
    }

    /// <summary>
    /// Sends the user id and the current state, as JSON, in form fields with action save-db-state
    /// to the game's database script.
    /// </summary>
    public void UpdateGameState()
    {
        List<DatabaseAccess.FormField> fields = new List<DatabaseAccess.FormField>();

        fields.Add(new DatabaseAccess.FormField("action", "save-db-state"));
        fields.Add(new DatabaseAccess.FormField("userid", GameState.TheState().userID));
        fields.Add(new DatabaseAccess.FormField("jsondata", GameState.TheState().JSONForCurrentState()));


        DatabaseAccess.DoAddDatabaseTaskWithFields("http://www.games-host.example/spiritlake_db/gamelogDB_v2.php", fields);
    }

    public void GoToPage(string page)
    {
        coherentMessages.LoadPage(page);
        SwitchToHTML(); 
    }

    public void RanOutOfLives()
    {
        // The restart waits until the message callback runs.
        GameHUD.ShowMessage("You have run out of lives! Sorry, you will have go back to the beginning of this level!", delegate()
        {
            StartLevelOver();
        });
    }

    void StartLevelOver()
    {
        // re-init the game state
        GameState gameState = GameState.TheState();
        // Lives are set back to the initial count before the level restarts.
        gameState.lives = GameState.initialLives;

        // go to the beginning of the current event
        GameState.UserLevel currentUserLevel = gameState.currentUserLevel;
        // Only level Four has a restart point; for any other level only the lives are reset.
        switch (currentUserLevel)
        {
            case GameState.UserLevel.Four:
                TipiEntrance.TheEntrance().StartSecondGameStage(true);
                break;
        }
    }

}
