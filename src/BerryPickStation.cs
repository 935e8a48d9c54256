/*
 * Runs the berry-picking dialog at the bush as a state machine that advances once per frame. When
 * the player enters the trigger, the basket is shown, and Update only acts while the basket
 * renderer is enabled. While it acts, it pins the player at a marker and moves through these
 * steps: ask for a count, wait for the HUD reply callback, poll PickBerries until the basket is
 * full, pause, then finish. Finishing records the task in GameState and sends the player back
 * toward the tipi. It also hides the basket, and that stops any further updates.
 */
using UnityEngine;

// This script is attached to the basket at the Berry Picking bush
// When the player is able to pick berries (i.e., the basket is visible),
// this script begins a dialog with the player about how many berries to pick.
public class BerryPickStation : MonoBehaviour
{
    /// <summary>
    /// The basket must carry a PickBerries component, because Update, the reset and the reply
    /// callback all fetch it from here.
    /// </summary>
    public Transform basket;  // Berry basket at bush
    public GameHUD gameHUD;
    public Texture basketCounterImage;  // png of berry basket (GUI texture)
    public AudioClip rightBerrySound; // OLD, no longer used
    public GameObject bearCollider;
    /// <summary>
    /// Its enabled flag is the on/off switch for the whole dialog, because Update does nothing
    /// while it is false.
    /// </summary>
    public Renderer basketRenderer;

    private MovePlayer movePlayer;

    GameObject player;

    public string correctBunchID = "purple_coneberry";
    private enum BerryDialogState
    {
        getBerryCount,  // Start by asking user how many berries to pick
        picking,  // Pick berries one at a time until we've filled the basket
        waitingForReply,  // Waiting for reply to berry count dialog
        finishPickingDelay, // Just a delay before exiting dialog & returning to the tipi
        done,   // No longer in a pick-berries dialog
        finished //questing finished
    };
    /// <summary>
    /// It starts at getBerryCount so the first visible frame asks the question, and only
    /// ResetBerryPickStation sets it back there.
    /// </summary>
    private BerryDialogState berryDialogState = BerryDialogState.getBerryCount;

    /// <summary>
    /// Found by name in Start, and FixPlayerPosition copies its position and rotation onto the
    /// player on every active frame.
    /// </summary>
    GameObject berry_pick_position;
    /// <summary>
    /// The number of seconds between the basket filling and DonePicking switching the state to
    /// done.
    /// </summary>
    float finishDelay = 1.5f;

    // Hint text shown when the player asks for help
    string berryHintText = "Remember, the tribe needs 1,386 berries.\n"
	+ "The berries go into 9 baskets.\n"
	+ "That is 1,386 divided by 9 for one basket.";

    // Text displayed at start of berry-picking dialog
    string berryIntroText = "Welcome to the berry patch!\n\n"
	+ "The tribe needs 1,386 berries!\n"
	+ "There are nine people (including you) picking berries.\n"
	+ "How many berries are in one basket?";

    // Text displayed at end of berry-picking dialog
    string finishedBerryPickingText =
	"Excellent! You have picked the berries that the family needs.\n" +
	"Let's head back to the Tipi!\n\n" +
	"Just follow the path ahead.";

    // Hook in scripts
    void Start()
    {
	player = GameObject.FindGameObjectWithTag("Player");
        movePlayer = player.GetComponent<MovePlayer>();
	gameHUD = GameHUD.TheGameHUD();
	
	berry_pick_position = GameObject.Find ("Berry Pick FP Position");
    }

    /// <summary>
    /// Puts the dialog back to its first question and resets the basket's picking, so the prompt
    /// appears again the next time the basket is visible.
    /// </summary>
    public void ResetBerryPickStation()
    {
	this.berryDialogState = BerryDialogState.getBerryCount;
	this.basket.GetComponent<PickBerries>().ResetPickBerries();
    }

    // Update is called once per frame
    void Update() 
    {		
	// Looked up on every frame although only the done case uses it, and an object named "Entrance
	// Trigger" with a TipiEntrance must exist or this line throws.
	TipiEntrance tipi = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
	// Captured by the reply delegate below, and TryParse fills it when the HUD calls back.
	int intReply = 0;

	// Does nothing until the berry-picking begins (i.e., the basket becomes visible)
	if (basket == null || !basketRenderer.enabled)
	{
	    return;
	}

	// Runs on every active frame, so the player stays pinned and without control for the whole
	// dialog until the done case hides the basket.
	FixPlayerPosition();

	switch(berryDialogState)
	{
	case BerryDialogState.getBerryCount:
	    // Ask how many berries to pick
	    gameHUD.PutFullScreenText(berryIntroText, null);
	    gameHUD.SetPromptText("How many berries do you want to pick?");
	    gameHUD.SetUpperPromptText("Press the '?' key for help.");
	    gameHUD.SetHelpText(berryHintText);
	    // Set before asking because waitingForReply has no case, so later frames fall through the
	    // switch and the question is asked only once.
	    berryDialogState = BerryDialogState.waitingForReply;
	    // Wait for an integer, if string, ignore
	    gameHUD.RequestReply(delegate(string reply)
	    {	 
		// Any integer is accepted here, including zero or negatives. For example, "154" stores 154
		// and moves to picking, while "abc" leaves the state at waitingForReply.
		bool converted = int.TryParse(reply, out intReply);
		if(converted == true) // OK, it's an int
		{
		    GameState.TheState().numberOfBerriesPicked = intReply;
		    // Print message to overwrite berry count dialog box 
		    // (to let the user know we are accepting their reply)
		    gameHUD.SetPromptText("OK! Let's pick some berries!");
		    // Set up to pick the number of berries given by the user
		    basket.GetComponent<PickBerries>().PickBerriesWithCount(intReply, delegate(int counter)
	    {
			gameHUD.SetCounterValue(counter);
		    });
		    // We're done; Unity takes over from here
		    berryDialogState = 
			BerryDialogState.picking;

		    // Show the empty berry basket as a progress meter
		    gameHUD.ShowCounter(basketCounterImage, 0);
		    
		}
		return converted; // Also tells the game HUD to erase reply box
	    }, "Type Here");
	    break;
	case BerryDialogState.picking:
	    // Polled on every frame, while finishPickingDelay has no case, so the state then just
	    // waits for the Invoke.
	    if (basket.GetComponent<PickBerries>().Finished()) // Check if done
	    {
		// We are done; Unity takes over from here
		berryDialogState = BerryDialogState.finishPickingDelay;
		Invoke ("DonePicking", finishDelay);
	    }
	    break;
	case BerryDialogState.done:
	    gameHUD.RestoreDefaultPromptText();
	    gameHUD.RestoreDefaultUpperPrompt();

	    gameHUD.PutFullScreenText(finishedBerryPickingText, null);
	    tipi.Level4GoBack();
	    // This replaces the position FixPlayerPosition set earlier in this frame, and that pinning
	    // stops because the basket is hidden below.
	    movePlayer.MovePlayerToMarker("Level4ReturnMarker", true);
	    
	    // Once the task is recorded, OnTriggerEnter will not show the basket again, so the dialog
	    // cannot restart on a later visit.
	    GameState.TheState().SetTaskCompleted("berry-picking-scenario");
		GameState.TheState().berryPickingStage = GameState.BerryPickingStage.PickedBerries;

	    // The bear collider is optional, and the task still finishes without one.
	    if (bearCollider != null)
	    {
		bearCollider.SendMessage("WakeUp");
	    }
	    berryDialogState = BerryDialogState.finished;

	    // Hide the basket so we don't continue to finish berry-picking
	    basketRenderer.enabled = false;
	    // hide berries, because we have returned the berries
	    basket.GetComponent<PickBerries>().MakeBerriesInvisible();
	    // Gives back the control FixPlayerPosition removed, and with the basket hidden Update
	    // returns early and does not remove it again.
	    player.GetComponent<CharacterMotor>().canControl = true;
	    break;
	}
    }

    /// <summary>
    /// Invoke calls this by name after finishDelay, so renaming it breaks the delay.
    /// </summary>
    private void DonePicking()
    {
	this.berryDialogState = BerryDialogState.done;
    }

    // This function is called when the game player enters the trigger area of a collider attached to this object
    void OnTriggerEnter(Collider collider) 
    {
	GameState state = GameState.TheState();

	// If the player walks into the trigger zone of this basket, place the basket in the scene
	// Determine if this is the player by looking at the game object's tag
	if(basket != null && collider.gameObject.tag == "Player" && state.GetTaskCompleted("berry-picking-scenario") == false)
	{
	    // The basket is shown only for the player and only before the berry task is completed.
	    basketRenderer.enabled = true;
	}
	else
	{
	    // Logs every entry that does not match, including other colliders and visits after the
	    // task is completed.
	    MonoBehaviour.print("Not enabling basket; basket is " + (basket ? "not null" : "null") + "; collider tag = " + collider.gameObject.tag + "; berry picking completed = " + state.GetTaskCompleted("berry-picking-scenario"));
	}
    }

    void OnTriggerExit(Collider collider)
    {
	// Make the basket invisible when the player walks out of the trigger zone
		if(basket != null && collider.gameObject.tag == "Player"){
			// Hiding the basket pauses the dialog in its current state, and walking back in
			// resumes from that state.
			basketRenderer.enabled = false;
		}
		// Runs for any collider that leaves, not only the player.
		GameHUD.TheGameHUD().RestoreDefaultHelpText();
    }

    void FixPlayerPosition()
    {
	// Turning off control each frame keeps keyboard movement from fighting the position snap
	// below.
	player.GetComponent<CharacterMotor>().canControl = false;
	
	player.transform.position = berry_pick_position.transform.position;
	player.transform.rotation = berry_pick_position.transform.rotation;
    }	
}
