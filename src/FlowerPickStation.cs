/*
 * Runs the herb-picking stop as a state machine driven from Update. Entering the trigger shows the
 * basket, pins the player at the Flower Pick FP Position object with control off, and shows hint
 * text built from the game state's sick-people and herb counts. ClickedOnBunch plays a right or
 * wrong sound and sets the state. For a correct bunch a count from 0 to 399 is requested, which
 * starts PickFlowers on the basket with a HUD counter callback. When picking finishes and
 * finishDelay has passed, the done step restores the prompts, returns control, records the
 * herb-hunt stage, hides the basket and the flowers, and tells the entrance trigger to go back.
 */
using UnityEngine;

public class FlowerPickStation : MonoBehaviour {
    enum FlowerDialogState { initial, wrongChoice, getFlowerCount, picking, waitingForReply, finishedPickingDelay, done, finished, overlimit};

    public string correctBunchID = "purple_coneflower";
    public Transform basket;
    public GameHUD gameHUD;
    public Texture basketCounterImage;
    public AudioClip rightFlowerSound;
    public AudioClip wrongFlowerSound;


    public float finishDelay = 1.0f;

    /// <summary>
    /// {0} is the number of sick people and {1} the herbs needed per person. Both are read from
    /// GameState when the player enters.
    /// </summary>
    string herbHintText = "Remember, there are {0} sick people. You need {1} herbs for each person.\n" +
        "That means you need {0} X {1} herbs.";

    string finishedHerbPickingText = "Excellent! You have picked the herbs that the family needs.\n" +
        "Let's head back to the Tipi!\n\n" +
        "Just follow the path ahead.";

    GameObject player;
    float finishedPickingTime;

    FlowerDialogState flowerDialogState;

    public Renderer basketRenderer;

    void Start () {
        gameHUD = GameHUD.TheGameHUD();
        player = GameObject.FindGameObjectWithTag("Player");
        // basketRenderer.enabled also serves as the flag that Update checks to decide whether the
        // station is active.
        basketRenderer.enabled = false;
    }

    public void ResetFlowerPickStation()
    {
        // Returns to the prompt state and clears the basket's picking progress.
        flowerDialogState = FlowerDialogState.initial;
        basket.GetComponent<PickFlowers>().ResetPickFlowers();
    }
	
	void Update () {
        int numberOfFlowers = 0;

        // Update does nothing until the player has entered and the basket is shown.
        if ((basket == null) || (!basketRenderer.enabled))
        {
            return;
        }

        // Called on every active frame, so the player stays pinned at the picking viewpoint with
        // control off.
        FixPlayerPosition();

        switch (flowerDialogState)
        {
            case FlowerDialogState.initial:
                gameHUD.SetPromptText("Welcome. Click on the herb you are looking for.");
                gameHUD.SetUpperPromptText("Press the '?' key for help.");
                break;

            case FlowerDialogState.wrongChoice:
                gameHUD.SetPromptText("Incorrect Please try again.");
                break;

            case FlowerDialogState.overlimit:
                gameHUD.SetPromptText("Unacceptable Amount!");
                break;

            case FlowerDialogState.getFlowerCount:
                gameHUD.SetPromptText("Correct. How many herbs do you want to pick?");
                // Changed before RequestReply so that the request is made once; the reply callback
                // can then move the state on.
                flowerDialogState = FlowerDialogState.waitingForReply;

                gameHUD.RequestReply(delegate (string reply)
                {

                    bool accepted = int.TryParse(reply, out numberOfFlowers);
                // The range check runs even when parsing fails, in which case numberOfFlowers is 0
                // and only accepted stays false. For example, "400" parses but moves to overlimit
                // and is rejected, and "-1" does the same.
                if (numberOfFlowers < 0 || numberOfFlowers > 399) {
                    flowerDialogState = FlowerDialogState.overlimit;
                     accepted = false; }

                    if (accepted)
                    {
                        gameHUD.SetPromptText("OK! Let's pick some herbs!");

                        basket.GetComponent<PickFlowers>().PickFlowersWithCount(numberOfFlowers, delegate (int i)
                        {
                            gameHUD.SetCounterValue(i);
                        });
                        flowerDialogState = FlowerDialogState.picking;
                        gameHUD.ShowCounter(basketCounterImage, 0);
                    }

                    return accepted;
                }, "Type Here");

                break;

            case FlowerDialogState.picking:
                if (!basket.GetComponent<PickFlowers>().Finished()) break;
                // Records the time at which picking finished, so done is reached finishDelay
                // seconds later. For example, finishing at 12.0 s with the default 1.0 s delay
                // reaches done on the first frame after 13.0 s.
                finishedPickingTime = Time.time;
                flowerDialogState = FlowerDialogState.finishedPickingDelay;
                break;

            case FlowerDialogState.finishedPickingDelay:
                if (!(Time.time > finishedPickingTime + finishDelay)) break;
                flowerDialogState = FlowerDialogState.done;
                break;

            // Runs once, because it ends by moving to finished, which does nothing.
            case FlowerDialogState.done:
                gameHUD.RestoreDefaultPromptText();
                gameHUD.RestoreDefaultUpperPrompt();

                
                gameHUD.PutFullScreenText(finishedHerbPickingText);
                
                // Gives control back. Because the basket renderer is disabled below, Update stops
                // calling FixPlayerPosition and control stays on.
                player.GetComponent<CharacterMotor>().canControl = true;
                GameState.TheState().herbHuntStage = GameState.HerbHuntStage.FinishedPickingHerbs;
                flowerDialogState = FlowerDialogState.finished;

                // hide the basket object and make the flowers invisible
                basketRenderer.enabled = false;
                basket.GetComponent<PickFlowers>().MakeFlowersInvisible();

                // Looked up by name, so an object named Entrance Trigger carrying a TipiEntrance
                // must exist.
                GameObject entranceTrigger = GameObject.Find("Entrance Trigger");
                entranceTrigger.GetComponent<TipiEntrance>().Level1GoBack();
                break;

            case FlowerDialogState.waitingForReply:
                break;

            case FlowerDialogState.finished:
                break;
        }

    }

    void OnTriggerEnter (Collider collider)
    {
        GameState gameState = GameState.TheState();
        // FinishedHerbPicking keeps the station from opening again after the herbs are picked.
        if ((basket != null) && (collider.gameObject.tag == "Player") && (!GameState.TheState().FinishedHerbPicking()))
        {
            basketRenderer.enabled = true;

            GameHUD.TheGameHUD().SetHelpText(string.Format(herbHintText, gameState.currentNumberOfSickPeople,
                                    gameState.currentNumberOfHerbs));
            // The player reference is replaced by the entering object, which FixPlayerPosition
            // then moves.
            player = collider.gameObject;
            FixPlayerPosition();
            GameHUD.TheGameHUD().PutFullScreenText("Welcome! You have found some herbs to pick\n" +
                string.Format(herbHintText, gameState.currentNumberOfSickPeople,
                                    gameState.currentNumberOfHerbs));
        }
    }

    void OnTriggerExit (Collider collider)
    {
        if ((basket != null) && (collider.gameObject.tag == "Player"))
        {
            basketRenderer.enabled = false;
        }
        // The help text is restored on any exit, including exits by colliders that are not the
        // player.
        GameHUD.TheGameHUD().RestoreDefaultHelpText();
    }

    void FixPlayerPosition()
    {
        // Found by name, so an object named Flower Pick FP Position must exist.
        GameObject flowerPickFPPosition = GameObject.Find("Flower Pick FP Position");
        player.GetComponent<CharacterMotor>().canControl = false;
        player.transform.position = flowerPickFPPosition.transform.position;
        player.transform.rotation = flowerPickFPPosition.transform.rotation;
    }

    public void ClickedOnBunch(string id)
    {
        if (id == correctBunchID)
        {
            GetComponent<AudioSource>().PlayOneShot(rightFlowerSound);
            flowerDialogState = FlowerDialogState.getFlowerCount;
        }
        else
        {
            GetComponent<AudioSource>().PlayOneShot(wrongFlowerSound);
            flowerDialogState = FlowerDialogState.wrongChoice;
        }
    }

    public void ShowCounterForResume()
    {
        print("In ShowCounterForResume");
        // Shows the HUD counter again with the number of herbs already picked, as recorded in
        // GameState.
        gameHUD.ShowCounter(basketCounterImage, GameState.TheState().NumberOfHerbsPicked());
    }
}
