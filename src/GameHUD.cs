/*
 * Draws an immediate-mode heads-up display that shows one screen at a time: help, a full-screen
 * message, inventory, a level menu, or the normal HUD with score, prompts and an optional counter.
 * OnGUI picks the screen each GUI event from a set of flags, and Update uses Enter to dismiss a
 * full-screen message and run its callback. Other code reaches the instance through static helpers
 * that look up the "GameHUD" object, and chained callbacks turn single messages into sequences. A
 * "Dead Screen" canvas held in static fields serves as both the death and the level-passed
 * overlay, and a frame stamp ignores dismissals in the frame the overlay appeared.
 */
using UnityEngine;

public class GameHUD : MonoBehaviour
{
    public bool showHUD = true;
    public GUISkin skin;
    public Rect scoreBoxPosition = new Rect(10, 10, 50, 20);
    public float promptWidth = 400;
    public float promptHeight = 25;
    public float promptBottomMargin = 20;
    public float upperPromptUpperMargin = 10;
    public string defaultPromptText = "Press the '?' key for help.";
    /// <summary>
    /// Copied into helpText by Start and by RestoreDefaultHelpText, so SetHelpText changes are
    /// temporary overrides.
    /// </summary>
    string defaultHelpText = "Move with cursor keys or w/a/s/d.\nWhile moving, hold down shift key to run.\nPress the 'b' key to see the items you are carrying";
    public float fullTextMargin = 20;
    public float fullTextBoxOffset = 45;
    public bool showFullScreenMessage;
    /// <summary>
    /// PutFullScreenText and ShowHelpScreen overwrite this, so the initial text only appears if
    /// showFullScreenMessage starts out true.
    /// </summary>
    string fullScreenText = "Move with cursor keys or w/a/s/d.\nAim arrow with i/j/k/l.\nFire arrow with control key.";
    string reply = "Enter number";
    /// <summary>
    /// Lets DrawPrompt move keyboard focus to the reply field once per request, so a later click
    /// elsewhere is not pulled back every frame.
    /// </summary>
    bool firstTimeRequestingReply = true;
    string promptText;
    string upperPromptText;
    string helpText;
    bool showHelp;
    bool showInventory;
    bool showLevelMenu;
    /// <summary>
    /// While true, Enter in Update does not hide the overlay; only HidePassedScreen clears it.
    /// </summary>
    static bool passedScreen;
    public float counterWidth = 256;
    public float counterHeight = 128;
    public float counterMargin = 20;

    /// <summary>
    /// Each GUILayout.Window needs its own ID, so the three windows must keep distinct values.
    /// </summary>
    const int fullTextWindowID = 0;
    const int inventoryWindowID = 1;
    const int levelWindowID = 2;

    public delegate void FullTextCallback ();

    public Texture lanceInventoryImage, arrowInventoryImage, knifeInventoryImage, tomahawkInventoryImage;

    /// <summary>
    /// Runs once when the full-screen message is dismissed, by Enter or the OK button, and is
    /// cleared before it runs.
    /// </summary>
    private FullTextCallback fullTextCallback;

    static Canvas deadScreen;
    static int deadScreenFrame;
    GameObject player;

    string[] levels = {"Level 1", "Level 2", "Level 3", "Level 4", "Level 5"};

    private static GameHUD singleton = null;

    /// <summary>
    /// Returning true accepts the reply and closes the request; returning false keeps the text
    /// field open for another try.
    /// </summary>
    public delegate bool ProcessReply (string replyString);
    bool requestingReply = false;
    ProcessReply replyDelegate;

    void Awake ()
    {
        // GameObject.Find returns null when no active object has this name, so Awake needs an
        // active "Dead Screen" object with a Canvas in the scene.
        deadScreen = GameObject.Find ("Dead Screen").GetComponent <Canvas> ();
        player = GameObject.FindGameObjectWithTag ("Player");
        if (player != null) {
            // charMotor is only set when a player exists, which is why every call on it first
            // checks player.
            charMotor = player.GetComponent<CharacterMotorModifier> ();
        }
        singleton = GameObject.Find ("GameHUD").GetComponent<GameHUD> ();
    }
    // Use this for initialization
    void Start ()
    {
        // Start copies the defaults into the working texts that the setters and restore methods
        // later swap.
        promptText = defaultPromptText;
        helpText = defaultHelpText;
        gameState = GameState.TheState ();
    }

    // Update is called once per frame
    void Update ()
    {
        if ((Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.KeypadEnter))) {
            if (player != null && player.activeSelf) {
                charMotor.MotorControlEnable (true);
            }
            if (showFullScreenMessage && fullTextCallback != null) {
                showFullScreenMessage = false;
                // Copying and clearing the callback before calling it lets the callback call
                // PutFullScreenText with a new callback without that callback being wiped
                // afterwards.
                FullTextCallback theCall = fullTextCallback;
                fullTextCallback = null;
                theCall ();
                showInventory = false;  // Inventory shouldn't be up if full text
            } else {
                showFullScreenMessage = false;
                showInventory = false;
            }
            // The level-passed overlay shares this canvas, and passedScreen keeps Enter from
            // closing it here.
            if (deadScreen.enabled && !passedScreen) {
                HideDeadScreen ();
            }
        }
    }

    void OnGUI ()
    {
        if (!showHUD)
            return;
        // Help
        Event theEvent = Event.current;
        // Help waits while a full-screen message with a callback is up, so that message is read first.
        if (theEvent != null && !(showFullScreenMessage && fullTextCallback != null) && (theEvent.keyCode == KeyCode.Question || theEvent.keyCode == KeyCode.Slash || theEvent.character == '?')) {
            showHelp = true;
        } else if (Input.GetKeyDown ("b")) {
            showInventory = true;
        } else if (theEvent != null && theEvent.keyCode == KeyCode.Escape && Event.current.shift && Event.current.control) {
            // Inside this branch both modifiers are already held, so this always sets
            // showLevelMenu to true.
            showLevelMenu = Event.current.shift && Event.current.control;
        }
        if (skin != null) {
            GUI.skin = skin;
        }

        // The order sets priority. ShowHelpScreen turns help into a full-screen message, so from
        // the next event the showFullScreenMessage branch draws it.
        if (showHelp) {
            ShowHelpScreen ();
        } else if (showFullScreenMessage) {
            DisplayFullScreenMessage ();
        } else if (showInventory) {
            DisplayInventoryScreen ();
        } else if (showLevelMenu) {
            DisplayLevelMenuScreen ();
        } else
        {
            DisplayNormalHUDItems ();
        }
    }
    
    void DisplayLevelMenuScreen ()
    {
        // Insets the window by the margin on every side; on a 1024x768 screen with margin 20 this
        // gives x 20, y 20, width 984, height 728.
        Rect fullTextArea = new Rect (fullTextMargin, fullTextMargin, Screen.width - 2 * fullTextMargin, Screen.height - 2 * fullTextMargin);
        fullTextArea = GUILayout.Window (levelWindowID, fullTextArea, DisplayLevelMenuContents, "");
    }

    void DisplayLevelMenuContents (int winID)
    {
        GUILayout.Space (fullTextBoxOffset);
        GUILayout.BeginHorizontal ();
        GUILayout.BeginVertical ();
        GUILayout.Label ("Pick a level. Any level.");
        for (int i = 0; i < levels.Length; i++) {
            // Each toggle is drawn as on only for chosenLevel, and any toggle that reports on
            // becomes the choice, so the toggles act as radio buttons.
            if (GUILayout.Toggle (i == chosenLevel, levels [i])) {
                chosenLevel = i;
            }
        }
        if (GUILayout.Button ("OK")) {
            showLevelMenu = false;
            // chosenLevel is zero-based while GoToLevel gets the level number: picking "Level 3"
            // (index 2) sends 3.
            player.GetComponent<WebPlayerMessageScript>().GoToLevel(chosenLevel + 1);
        }
        GUILayout.EndVertical ();
        GUILayout.EndHorizontal ();
    }

    void DisplayFullScreenMessage ()
    {
        Rect fullTextArea = new Rect (fullTextMargin, fullTextMargin, Screen.width - 2 * fullTextMargin, Screen.height - 2 * fullTextMargin);
        fullTextArea = GUILayout.Window (fullTextWindowID, fullTextArea, DisplayFullScreenWindowContents, "");
    }

    void DisplayFullScreenWindowContents (int winID)
    {
        GUILayout.Space (fullTextBoxOffset);
        GUILayout.BeginHorizontal ();
        GUILayout.BeginVertical ();
        GUILayout.Box (fullScreenText);
        // Mirrors the Enter path in Update: it re-enables the motor, then clears the callback and
        // runs it.
        if (GUILayout.Button ("OK")) {
            showFullScreenMessage = false;
            if (player != null && player.activeSelf) {
                charMotor.MotorControlEnable (true);
            }
            if (fullTextCallback != null) {
                FullTextCallback theCall = fullTextCallback;
                fullTextCallback = null;
                theCall ();
            }
        }
        GUILayout.EndVertical ();
        GUILayout.EndHorizontal ();
    }

    void DisplayNormalHUDItems ()
    {
        // Score box
        DrawUserScore ();
        // Prompt
        DrawPrompt ();
        // A null upper prompt means hidden; RestoreDefaultUpperPrompt sets it back to null.
        if (upperPromptText != null) {
            DrawUpperPrompt ();
        }
        DisplayCounter ();
    }

    void DrawUserScore ()
    {
        GUILayout.BeginArea (scoreBoxPosition);
        GUILayout.BeginVertical ();
        GUILayout.Label ("Level:   " + gameState.currentUserLevel.ToString (), GUILayout.Width (200));
        GUILayout.Label ("Score:   " + gameState.score.ToString ());
        GUILayout.Label ("Lives:   " + gameState.lives.ToString ());
        GUILayout.EndVertical ();
        GUILayout.EndArea ();
    }

    void DisplayCounter ()
    {
        if (displayingCounter) {
            // Anchors the counter bottom-right: the defaults of 256x128 with margin 20 on 1024x768
            // place it at x 748, y 620.
            GUILayout.BeginArea (new Rect (Screen.width - counterWidth - counterMargin, Screen.height - counterHeight - counterMargin, counterWidth, counterHeight), counterImage);
            // The "Counter" style must come from the active GUI skin.
            GUILayout.Label (counterValue.ToString (), "Counter");
            GUILayout.EndArea ();
        }
    }

    void DrawPrompt ()
    {
        // This reads the current GUI event rather than Input, so Enter is seen in the OnGUI pass
        // that carries the key event.
        bool enterPressed = Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter; 
        // Centres the prompt and keeps it above the bottom margin: with the defaults on 1024x768
        // it sits at x 112, y 723.
        GUILayout.BeginArea (new Rect ((Screen.width - promptWidth) / 2, Screen.height - promptHeight - promptBottomMargin, promptWidth, promptHeight));
        GUILayout.BeginHorizontal ();
        GUILayout.Label (promptText);
        if (requestingReply) {
            GUI.SetNextControlName ("reply");
            reply = GUILayout.TextField (reply, GUI.skin.GetStyle ("Reply"));
            if (firstTimeRequestingReply) {
                GUI.FocusControl ("reply");
                firstTimeRequestingReply = false;
            }
            // Clears the placeholder on the first click into the field, but only while it still
            // equals RequestReply's default prompt.
            if (Input.GetMouseButtonDown (0) && GUI.GetNameOfFocusedControl ().Equals ("reply") && reply.Equals ("Type Here")) {
                reply = "";
            }
            // The delegate only runs on Enter. A true result ends the request and re-arms the
            // one-time focus for the next request.
            if (enterPressed && replyDelegate != null && replyDelegate (reply)) {
                requestingReply = false;
                firstTimeRequestingReply = true;
            }
        } else {
            // Keeps the flag armed while no reply is requested, so the next RequestReply gets
            // focus again.
            firstTimeRequestingReply = true;
        }
        GUILayout.EndHorizontal ();
        GUILayout.EndArea ();
    }

    void DrawUpperPrompt ()
    {
        if (upperPromptText == null) {
            return;
        }
        GUILayout.BeginArea (new Rect ((Screen.width - promptWidth) / 2, upperPromptUpperMargin, promptWidth, promptHeight));
        GUILayout.BeginHorizontal ();
        GUILayout.Label (upperPromptText);
        GUILayout.EndHorizontal ();
        GUILayout.EndArea ();
    }

    void ShowHelpScreen ()
    {
        // Help reuses the full-screen window but, unlike PutFullScreenText, leaves player motor
        // control on.
        fullScreenText = helpText;
        showFullScreenMessage = true;
        showHelp = false;
        DisplayFullScreenMessage ();
    }

    void DisplayInventoryScreen ()
    {
        Rect fullTextArea = new Rect (fullTextMargin, fullTextMargin, Screen.width - 2 * fullTextMargin, Screen.height - 2 * fullTextMargin);
        fullTextArea = GUILayout.Window (inventoryWindowID, fullTextArea, DisplayInventoryWindowContents, "");
    }

    void DisplayInventoryWindowContents (int winID)
    {
        // Counts only items with a positive quantity, so an inventory holding only zero-quantity
        // entries still shows the empty message.
        int numberOfItems = 0;
        GUILayout.Space (fullTextBoxOffset);
        GUILayout.BeginHorizontal ();
        GUILayout.BeginVertical ();
        // This needs a player object with a WeaponHandler.
        WeaponHandler weaponHandler = player.GetComponent<WeaponHandler> ();
        foreach (GameState.GameInventoryData data in gameState.inventory) {
            GUILayout.BeginHorizontal ();
            if (data.quantity > 0) {
                // Only arrows show a count next to their name; other items show the name alone.
                if (data.item == "arrows") {
                    GUILayout.Label (data.item + " (" + data.quantity + ")");
                } else {
                    GUILayout.Label (data.item);
                }
                // hack
                if (data.item == "lance") {
                    GUILayout.Box (lanceInventoryImage, GUILayout.MaxWidth (128), GUILayout.MaxHeight (64));
                } else if (data.item == "knife") {
                    GUILayout.Box (knifeInventoryImage, GUILayout.MaxWidth (128), GUILayout.MaxHeight (64));
                } else if (data.item == "tomahawk") {
                    GUILayout.Box (tomahawkInventoryImage, GUILayout.MaxWidth (128), GUILayout.MaxHeight (64));
                } else if (data.item == "arrows") {
                    GUILayout.Box (arrowInventoryImage, GUILayout.MaxWidth (128), GUILayout.MaxHeight (64));
                }

                // The button switches between disarm and arm depending on the current weapon, and
                // either choice closes the inventory.
                if (weaponHandler.IsArmedWithItem (data.item)) {
                    if (GUILayout.Button ("Stop Using")) {
                        weaponHandler.Disarm ();
                        showInventory = false;
                    }
                } else {
                    if (GUILayout.Button ("Use This")) {
                        // SendMessage calls ArmWithItem on every component of the player that
                        // defines it, passing the item name.
                        player.SendMessage ("ArmWithItem", data.item);
                        showInventory = false;
                    }
                }
                numberOfItems++;
            }
            GUILayout.EndHorizontal ();
        }
        if (numberOfItems == 0) {
            GUILayout.Label ("You have no items so far.");
        }

        if (GUILayout.Button ("OK")) {
            showInventory = false;
        }
        GUILayout.EndVertical ();
        GUILayout.EndHorizontal ();
    }

    public void SetPromptText (string newText)
    {
        promptText = newText;
    }

    public void SetUpperPromptText (string text)
    {
        upperPromptText = text;
    }

    public void RestoreDefaultUpperPrompt ()
    {
        SetUpperPromptText (null);
    }

    public void RestoreDefaultPromptText ()
    {
        promptText = defaultPromptText;
    }

    public void SetHelpText (string newText)
    {
        helpText = newText;
    }

    public void RestoreDefaultHelpText ()
    {
        helpText = defaultHelpText;
    }

    /// <summary>
    /// Replaces the image and value, so calling it again restarts the counter instead of stacking a
    /// second one.
    /// </summary>
    public void ShowCounter (Texture newCounterImage, int initialValue = 0)
    {
        counterImage = newCounterImage;
        counterValue = initialValue;
        displayingCounter = true;
    }

    public void SetCounterValue (int theValue)
    {
        counterValue = theValue;
    }

    public void HideCounter ()
    {
        displayingCounter = false;
    }

    /// <summary>
    /// Resets the focus flag and preloads the field with the prompt, which DrawPrompt clears on
    /// click if it is "Type Here".
    /// </summary>
    public void RequestReply (ProcessReply newReplyDelegate, string replyPrompt = "Type Here")
    {
        replyDelegate = newReplyDelegate;
        requestingReply = true;
        firstTimeRequestingReply = true;
        reply = replyPrompt;
    }

    /// <summary>
    /// Replaces any pending callback without running it, and turns motor control off until the
    /// message is dismissed.
    /// </summary>
    public void PutFullScreenText (string theText, FullTextCallback callback = null)
    {
        fullScreenText = theText;
        showFullScreenMessage = true;
        fullTextCallback = callback;
        if (player != null && player.activeSelf) {
            charMotor.MotorControlEnable (false);
        }
    }

    public static GameHUD TheGameHUD ()
    {
        // Unity's bool conversion is false for a destroyed component, so a stale singleton is
        // looked up again by name.
        if (singleton) {
            return (singleton);
        }
        GameObject gameHUD = GameObject.Find ("GameHUD");
        if (gameHUD == null) {
            return (null);
        }
        singleton = gameHUD.GetComponent <GameHUD> ();
        return (singleton);
    }

    public static void ShowMessage (string theText, FullTextCallback callback = null)
    {
        TheGameHUD ().PutFullScreenText (theText, callback);
    }

    /// <summary>
    /// Each message's callback shows the next one, and only the last message gets the caller's
    /// callback. For three messages, dismissing 0 shows 1, dismissing 1 shows 2, and dismissing 2
    /// runs the callback.
    /// </summary>
    static void ShowNthMessage (string[] message, int n, FullTextCallback callback = null)
    {
        if (n == message.Length - 1) {
            ShowMessage (message [n], callback);
        } else {
            ShowMessage (message [n], delegate() {
                ShowNthMessage (message, n + 1, callback);});
        }
    }

    public static void ShowMessageSequence (string[] message, FullTextCallback callback = null)
    {
        ShowNthMessage (message, 0, callback);
    }

    /// <summary>
    /// The callback comes first because a params array must be the last parameter.
    /// </summary>
    public static void ShowMessages (FullTextCallback callback, params string[] messages)
    {
        ShowMessageSequence (messages, callback);
    }

    public static void ShowMessages (params string[] messages)
    {
        ShowMessageSequence (messages);
    }



    // static functions

    static public void ShowDeadScreen ()
    {
        deadScreen.enabled = true;
        TheGameHUD ().showHUD = false;
        // Stamps the frame so a HideDeadScreen call in the same frame is ignored.
        deadScreenFrame = Time.frameCount;
    }

    static public void HideDeadScreen ()
    {
        if (Time.frameCount == deadScreenFrame) {
            // Called because user clicked while setting up scene
            // Don't do anything
            return;
        }
        deadScreen.enabled = false;
        TheGameHUD ().showHUD = true;

    }

    static public void ShowPassedScreen ()
    {
        // Reuses the dead-screen canvas with the dead image hidden and the passed image shown.
        // passedScreen blocks Update's Enter handling, so only HidePassedScreen closes this
        // overlay.
        deadScreen.enabled = true;
        passedScreen = true;
        GameObject deadScreenGameObject = deadScreen.gameObject;
        Component deadImage = deadScreenGameObject.transform.Find ("Dead Image");
        Component passedImage = deadScreenGameObject.transform.Find ("Passed");
        UnityEngine.UI.Image dead = deadImage.gameObject.GetComponent <UnityEngine.UI.Image> ();
        UnityEngine.UI.Image passed = passedImage.gameObject.GetComponent <UnityEngine.UI.Image> ();
        dead.enabled = false;
        passed.enabled = true;
        TheGameHUD ().showHUD = false;
        deadScreenFrame = Time.frameCount;
    }

    static public void HidePassedScreen ()
    {
        if (Time.frameCount == deadScreenFrame) {
            // Called because user clicked while setting up scene
            // Don't do anything
            return;
        }
        passedScreen = false;
        deadScreen.enabled = false;
        TheGameHUD ().showHUD = true;

    }

    /// <summary>
    /// Starts at 0, so "Level 1" is preselected in the level menu.
    /// </summary>
    int chosenLevel;

    /// <summary>
    /// The counter state is set by ShowCounter, SetCounterValue and HideCounter, and read by
    /// DisplayCounter.
    /// </summary>
    bool displayingCounter;
    int counterValue;
    public Texture counterImage;
    GameState gameState;
    CharacterMotorModifier charMotor;
}
