/*
 * Drives the game's progression at the tipi entrance: entering the trigger reads the current stage
 * and tasks from GameState and either hands control back to the web page with a movie or form, or
 * sends the player back to finish the task. The Start*GameStage and BeginHerbHunt methods set each
 * stage up: they teleport the player to a marker, set the stage, user level and completed tasks,
 * grant weapons, pick which wooden sign groups show and which way they face, and set the path
 * ConstrainToPath enforces. The LevelNGoBack methods turn the signs toward the tipi for the way
 * home. Start must run first, since every other method uses the sign arrays and references it
 * caches.
 */
using UnityEngine;

public class TipiEntrance : MonoBehaviour {
	private enum HerbHunt {
		Reset = 0,
		First,
		Second
	}

	/// <summary>
	/// Optional; the wolf movie's resume hook only starts the wolf scene when this is assigned.
	/// </summary>
	public WolfManager wolfManager;

	private FlowerPickStation flowerPickStation;
	private GameObject player;
	private GameState gameState;
	private WebPlayerMessageScript webPlayerMessage;
	private ConstrainToPath constrainToPath;
	private SignManager[] mainPathSigns;
	private SignManager[] firstGameStageSigns;
	private SignManager[] secondGameStageSigns;
	private SignManager[] thirdGameStageSigns;
	private SignManager[] fourthGameStageSigns;
	private SignManager[] fifthGameStageSigns;
	private SignManager[] firstAndThirdGameStageSigns;
	public BackgroundSound backgroundSound;

	/// <summary>
	/// Distance in world units between the player and this trigger that, once exceeded during a
	/// herb hunt, sets off the wolf movie.
	/// </summary>
	public float wolfSightingDistance = 50.0f;


	/// <summary>
	/// Format string: {0} is the number of sick people and {1} the herbs needed per person.
	/// </summary>
	private string herbHuntText = @"Follow the path the way you came to begin the search for the herbs.
Remember, there are {0} sick people. You need {1} herbs for each person.";

	private string secondGameStageText = @"Follow this path to the lake to fetch some water.

Watch out for the wolves (you have your knife with you, don't you?)

Also watch out for some settlers in the area.";

	private string thirdGameStageText = @"Follow this path to start the buffalo hunt!

Remember to follow the wooden signs!";

	private string fourthGameStageText = @"Follow this path to the berry patch.

Watch out for the bear! (I hope you have your lance.)";

	private string fifthGameStageText = @"Follow this path to the corral where the horses are kept.

You might need to use your tomahawk to get through the gate!";

	private string finalText = @"Congratulations! You finished the game!

Your final score was {0}.";

	// Use this for initialization
	void Start () {
		// Every lookup here goes by scene object name or path, so renaming those objects breaks
		// them at startup.
		flowerPickStation = GameObject.Find ("Flower Pick Station").GetComponent<FlowerPickStation> ();
		player = GameObject.FindWithTag ("Player");
		webPlayerMessage = player.GetComponent<WebPlayerMessageScript>();
		gameState = GameState.TheState ();
		constrainToPath = player.GetComponent<ConstrainToPath>();
		mainPathSigns = GameObject.Find ("Wooden Signs/Main Path Signs").GetComponentsInChildren <SignManager>();
		firstGameStageSigns = GameObject.Find ("Wooden Signs/Level 1 Signs").GetComponentsInChildren <SignManager>();
		secondGameStageSigns = GameObject.Find ("Wooden Signs/Level 2 Signs").GetComponentsInChildren <SignManager>();
		thirdGameStageSigns = GameObject.Find ("Wooden Signs/Level 3 Signs").GetComponentsInChildren <SignManager>();
		fourthGameStageSigns = GameObject.Find ("Wooden Signs/Level 4 Signs").GetComponentsInChildren <SignManager>();
		fifthGameStageSigns = GameObject.Find ("Wooden Signs/Level 5 Signs").GetComponentsInChildren <SignManager>();
		firstAndThirdGameStageSigns = GameObject.Find ("Wooden Signs/Level 1 and 3 Signs").GetComponentsInChildren <SignManager>();
		// Initial sign state is set up for stage one: the level 1 signs and the shared level 1 and
		// 3 signs show and point home, while the level 2 to 5 signs are hidden and the main path
		// signs are left as they are.
		foreach (SignManager s in firstGameStageSigns) {
			s.MakeVisible();
			s.PointSignAtTipi();
		}
		foreach (SignManager s in firstAndThirdGameStageSigns) {
			s.MakeVisible();
			s.PointSignAtTipi();
		}
		foreach (SignManager s in secondGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in thirdGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in fourthGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in fifthGameStageSigns) {
			s.MakeInvisible();
		}
		backgroundSound = GetComponent<BackgroundSound>();
	}

	/// <summary>
	/// Searches the scene by name on each call, so callers that use it often may want to keep the
	/// result.
	/// </summary>
	public static TipiEntrance TheEntrance () {
		return GameObject.Find ("Entrance Trigger").GetComponent<TipiEntrance>();
	}

	/// <summary>
	/// Background sound is stopped because control passes to the web page; the wolf movie's resume
	/// hook in BeginHerbHunt starts it again. Game state is saved before the page loads so it can
	/// be restored afterwards.
	/// </summary>
	public void ReturnToWebPlayerWithMessage (string function, string arg1 = "", string arg2 = "", string arg3 = "") {
		backgroundSound.StopBackgroundSound ();
		GameController.controller.UpdateGameState ();
		GameController.controller.LoadPageAndRunFunction ("oyate-movie.html", function, arg1, arg2, arg3);
	}

	private void GoToPage (string page) {
		GameController.controller.GoToPage (page);
	}
	
	void OnTriggerEnter (Collider col)
	{
		print ("Received trigger.");
		// The player on foot or riding the horse counts as arriving; any other collider is
		// ignored.
		if (col.gameObject.tag != "Player" && col.gameObject.tag != "horse") {
			return;
		}
		
		ManualTriggerEnter ();
		return;
	}
	
	/// <summary>
	/// Public so code can simulate arriving at the tipi without a collision. Each stage branch
	/// either advances the stage and hands off to the web page, or shows a "go back" message and
	/// teleports the player to that stage's start.
	/// </summary>
	public void ManualTriggerEnter () {
		GameState theState = GameState.TheState ();
		if (theState == null) {
			return;
		}
		theState.outsideOfTipi = false;
		if (theState.currentGameStage == GameState.GameStage.One) {
			GameHUD.TheGameHUD ().HideCounter ();
			// The sick family movie plays only on the first arrival, before any herbs have been
			// gathered.
			if (!GameState.TheState ().PlayedTipiSickScene () && !theState.FinishedHerbPicking ()) {
				Debug.Log ("Play Tipi sick scene");
				ReturnToWebPlayerWithMessage ("PlaySickFamilyMovie", "", "", "");
			} else if (theState.FinishedHerbPicking ()) {
				// The tally is read before the task is ended so the count sent to the page is the
				// one gathered. The second number is the total needed, for example 3 herbs times 8
				// people gives 24.
				int herbTally = theState.NumberOfHerbsPicked ();
				theState.EndHerbPickingTask (false);
				ReturnToWebPlayerWithMessage ("PlayReturnedWithHerbsMovie", herbTally.ToString (), (theState.currentNumberOfHerbs * theState.currentNumberOfSickPeople).ToString (), "");
			} else if (GameState.restoring) {
				if (!theState.GetTaskCompleted ("herb-picking-scenario-1")) {
					ReturnToWebPlayerWithMessage ("PlaySickFamilyMovie", "", "", "");
				} else {
					ReturnToWebPlayerWithMessage ("PlayIntroToSecondHerbHunt", "", "", "");
				}
			} else {
				print ("Stage 1: came back but not finished herb picking!");
			}

		} else if (theState.currentGameStage == GameState.GameStage.Two) {
			// Stage two only advances once the pit jumping task is done; arriving earlier does
			// nothing.
			if (GameState.TheState ().GetTaskCompleted ("pit-jumping-scenario")) {
				GameState.TheState ().currentGameStage = GameState.GameStage.Three;
				ReturnToWebPlayerWithMessage ("PlayGrandfatherSettlers");
				StartThirdGameStage ();
			}
		} else if (theState.currentGameStage == GameState.GameStage.Three) {
			if (theState.GetTaskCompleted ("bison-hunt")) {
				GameState.TheState ().currentGameStage = GameState.GameStage.Four;
				ReturnToWebPlayerWithMessage ("ShowFormAfterFirstBuffaloHunt");
				// Finishing the buffalo hunt is worth 100 points, added after the hand-off to the
				// page is requested.
				theState.score += 100;
			} else {
				GameHUD.TheGameHUD ().PutFullScreenText ("Go back. You did not complete your buffalo hunt!");
				GoToThirdGameStageStart ();
			}
		} else if (theState.currentGameStage == GameState.GameStage.Four) {
			if (theState.GetTaskCompleted ("berry-picking-scenario")) {
				GameState.TheState ().currentGameStage = GameState.GameStage.Five;
				GameHUD.TheGameHUD ().HideCounter ();
				GameHUD.TheGameHUD ().PutFullScreenText (fifthGameStageText);
				ReturnToWebPlayerWithMessage ("ShowFormAfterBerryPicking", theState.numberOfBerriesPicked.ToString());
			} else {
				GameHUD.TheGameHUD ().PutFullScreenText ("Go back. You did not gather the berries!");
				GoToFourthGameStageStart();
			}
		} else if (theState.currentGameStage == GameState.GameStage.Five) {
			if (theState.GetTaskCompleted ("horse-stealing-scenario")) {
				// The final score is formatted into the closing text before control passes to the
				// page.
				GameHUD.TheGameHUD ().PutFullScreenText (string.Format (finalText, GameState.TheState ().score));
				GameObject horseCamera = GameObject.Find("Horse Camera");
				// The horse camera may not exist, for example when the player did not ride back,
				// so it is checked before it is turned off.
				if (horseCamera != null) {
					horseCamera.SetActive(false);
				}
				ReturnToWebPlayerWithMessage ("ShowEarnFeather", "", "", "");
			} else {
				GameHUD.TheGameHUD ().PutFullScreenText ("Go back. You did not bring back a horse!");
				GoToFifthGameStageStart ();
			}
		}
	}

	/// <summary>
	/// Shared setup for both herb hunts and for restarting one. Marking the sick scene as played
	/// stops the next tipi visit from replaying it; the flower station is reset and the main path
	/// signs turn away from the tipi to lead out.
	/// </summary>
	private void BeginHerbHunt (HerbHunt huntNumber, int numberOfPeople = 8, int numberOfHerbs = 3) {
		GameState theState = GameState.TheState ();
		theState.SetPlayedTipiSickScene (true);
		flowerPickStation.ResetFlowerPickStation ();
		foreach (SignManager s in mainPathSigns) {
			s.MakeVisible();
			s.PointSignAwayFromTipi();
		}

		foreach (SignManager s in firstGameStageSigns) {
			s.MakeVisible();
		}
		foreach (SignManager s in firstAndThirdGameStageSigns) {
			s.MakeVisible();
		}
		switch (huntNumber) {
		case HerbHunt.Reset:
			// Reset ends the current herb task without completing it and keeps the existing counts
			// of people and herbs.
			theState.EndHerbPickingTask (false);
			break;
		case HerbHunt.First:
			theState.currentUserLevel = GameState.UserLevel.Two;
			theState.SetCurrentTask("herb-picking-scenario-1");
			theState.currentNumberOfHerbs = numberOfHerbs;
			theState.currentNumberOfSickPeople = numberOfPeople;
			break;
		case HerbHunt.Second:
			theState.currentUserLevel = GameState.UserLevel.Three;
			// For the second hunt the first scenario is made current and ended with true before
			// the second one becomes current, so both end in the expected state even when the
			// first was skipped.
			theState.SetCurrentTask("herb-picking-scenario-1");
			theState.EndHerbPickingTask(true);
			theState.SetCurrentTask("herb-picking-scenario-2");
			theState.currentNumberOfHerbs = numberOfHerbs;
			theState.currentNumberOfSickPeople = numberOfPeople;
			break;
		default:
			break;
		}
		
		SetOutsideOfTipi ();
		// While restoring, a player whose hunt had gone past leaving the tipi stays at the
		// restored position and gets no intro text or wolf trigger.
		if (GameState.restoring && gameState.herbHuntStage != GameState.HerbHuntStage.LeftTipi) {
			print ("Returning from BeginHerbHunt because herb hunt statge = " + gameState.herbHuntStage);
			return;
		}
		print ("About to send player to 1st level marker!!!");
		GoToFirstGameStageStart ();
		GameController.controller.UpdateGameState ();
		GameHUD.TheGameHUD ().PutFullScreenText (string.Format (herbHuntText, theState.currentNumberOfSickPeople, theState.currentNumberOfHerbs));
		
		// Polled handler that waits until the player has walked more than wolfSightingDistance
		// from this trigger, for example beyond 50 units with the default, then plays the wolf
		// movie once.
		player.GetComponent<PollingHandlers> ().AddHandler (() => {
			if (Vector3.Distance (player.transform.position, transform.position) > wolfSightingDistance) {
				
				// Queued so it runs when the web player resumes after the movie: it starts the
				// wolves, awards 100 points, records that the player is in the wolf tree and
				// brings back the background sound stopped by the hand-off.
				WebPlayerMessageScript.AddResumeHook (() => {
					if (wolfManager != null) {
						wolfManager.StartWolfScene (true);
					}
					gameState.score += 100;
					gameState.herbHuntStage = GameState.HerbHuntStage.InWolfTree;
					backgroundSound.StartBackgroundSound (null);
				});
				ReturnToWebPlayerWithMessage ("PlayWolfMovie", theState.currentNumberOfWolves.ToString (), "", "");
				// Clearing every handler on the player keeps this check from firing again on the
				// next poll; it also removes any other handlers that were registered there.
				player.GetComponent<PollingHandlers> ().RemoveAllHandlers ();
			}
		});
		return;
	}

	private void SetOutsideOfTipi () {
		GameState theState = GameState.TheState ();
		theState.outsideOfTipi = true;
		// Clearing the checkpoint means a later restore does not send the player back into a page
		// step they have already left.
		theState.htmlCheckpoint = null;
	}

	/// <summary>
	/// With the defaults, 8 people at 3 herbs each means 24 herbs to gather.
	/// </summary>
	public void BeginFirstHerbHunt (int numberOfPeople = 8, int numberOfHerbs = 3) {
		BeginHerbHunt (HerbHunt.First, numberOfPeople, numberOfHerbs);
	}

	/// <summary>
	/// With the defaults, 24 people at 4 herbs each means 96 herbs to gather.
	/// </summary>
	public void BeginSecondHerbHunt (int numberOfPeople = 24, int numberOfHerbs = 4) {
		BeginHerbHunt (HerbHunt.Second, numberOfPeople, numberOfHerbs);
	}

	public void RestartCurrentHerbHunt () {
		BeginHerbHunt (HerbHunt.Reset);
	}
	
	private void GoToFirstGameStageStart () {
		Transform firstLevelMarkerTransform = GameObject.Find ("Level1StartMarker").transform;
		player.transform.position = firstLevelMarkerTransform.position;
		player.transform.rotation = firstLevelMarkerTransform.rotation;
		// Setting LeftTipi here is the state the restoring check in BeginHerbHunt looks for.
		gameState.herbHuntStage = GameState.HerbHuntStage.LeftTipi;
		constrainToPath.SetCurrentPath ("null");
	}

	/// <summary>
	/// Jump-in setup for stage two: earlier herb tasks are marked done and the knife is granted, so
	/// it works both after normal play and from GoToLevel. Pass false to skip the intro text.
	/// </summary>
	public void StartSecondGameStage (bool showText = true) {
		Transform secondLevelMarkerTransform = GameObject.Find ("SecondLevelStartMarker").transform;
		if (showText) {
			GameHUD.TheGameHUD ().PutFullScreenText (secondGameStageText);
		}
		player.transform.position = secondLevelMarkerTransform.position;
		player.transform.rotation = secondLevelMarkerTransform.rotation;
		gameState.currentGameStage = GameState.GameStage.Two;
		gameState.currentUserLevel = GameState.UserLevel.Four;
		gameState.SetTaskCompleted ("herb-picking-scenario-1");
		gameState.SetTaskCompleted ("herb-picking-scenario-2");
		AddSecondGameStageAssets ();
		GameController.controller.UpdateGameState ();
		foreach (SignManager s in mainPathSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in firstGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in firstAndThirdGameStageSigns) {
			s.MakeInvisible();
		}
		// Only the level 2 signs show; the level 5 signs are not changed here.
		foreach (SignManager s in secondGameStageSigns) {
			s.MakeVisible();
		}
		foreach (SignManager s in thirdGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in fourthGameStageSigns) {
			s.MakeInvisible();
		}
		constrainToPath.SetCurrentPath ("Path To Pits");
	}

	/// <summary>
	/// Only moves the player; stage, tasks and signs are left unchanged, which suits the "go back"
	/// path in ManualTriggerEnter.
	/// </summary>
	private void GoToThirdGameStageStart () {
		Transform thirdLevelMarkerTransform = GameObject.Find ("Level3StartMarker").transform;
		player.transform.position = thirdLevelMarkerTransform.position;
		player.transform.rotation = thirdLevelMarkerTransform.rotation;

	}
	
	/// <summary>
	/// Each later stage marks every earlier task as completed and grants every earlier weapon, so
	/// starting it directly leaves the same state as playing through.
	/// </summary>
	public void StartThirdGameStage () {
		GameHUD.TheGameHUD ().PutFullScreenText (thirdGameStageText);
		
		gameState.currentGameStage = GameState.GameStage.Three;
		gameState.currentUserLevel = GameState.UserLevel.Five;
		gameState.SetTaskCompleted ("herb-picking-scenario-1");
		gameState.SetTaskCompleted ("herb-picking-scenario-2");
		gameState.SetTaskCompleted ("pit-jumping-scenario");

		AddSecondGameStageAssets ();
		AddThirdGameStageAssets ();
		GoToThirdGameStageStart ();
		GameController.controller.UpdateGameState ();	
		foreach (SignManager s in mainPathSigns) {
			s.MakeVisible();
			s.PointSignAwayFromTipi();
		}
		foreach (SignManager s in firstGameStageSigns) {
			s.MakeInvisible();
		}
		// Stage three reuses the signs shared with stage one, now pointing away from the tipi
		// toward the buffalo.
		foreach (SignManager s in firstAndThirdGameStageSigns) {
			s.MakeVisible();
			s.PointSignAwayFromTipi();
		}
		foreach (SignManager s in secondGameStageSigns) {
			s.MakeVisible();
		}
		foreach (SignManager s in thirdGameStageSigns) {
			s.MakeVisible();
			s.PointSignAwayFromTipi();
		}
		foreach (SignManager s in fourthGameStageSigns) {
			s.MakeInvisible();
		}
		constrainToPath.SetCurrentPath ("Path To Buffalos");
	}
	
	public void StartFourthGameStage () {
		GameHUD.TheGameHUD ().PutFullScreenText (fourthGameStageText);

		gameState.currentGameStage = GameState.GameStage.Four;
		gameState.currentUserLevel = GameState.UserLevel.Six;
		gameState.SetTaskCompleted ("herb-picking-scenario-1");
		gameState.SetTaskCompleted ("herb-picking-scenario-2");
		gameState.SetTaskCompleted ("pit-jumping-scenario");
		gameState.SetTaskCompleted ("bison-hunt");
		AddSecondGameStageAssets ();
		AddThirdGameStageAssets ();
		AddFourthGameStageAssets ();
		// The player is moved before the state is saved, so the saved position is the stage start
		// marker.
		GoToFourthGameStageStart ();
		GameController.controller.UpdateGameState ();
		foreach (SignManager s in mainPathSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in firstGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in firstAndThirdGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in secondGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in thirdGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in fourthGameStageSigns) {
			s.MakeVisible();
			s.PointSignAwayFromTipi();
		}
		constrainToPath.SetCurrentPath ("Path To Berries");
	}

	public void StartFifthGameStage () {
		GameHUD.TheGameHUD ().PutFullScreenText (fifthGameStageText);

		gameState.currentGameStage = GameState.GameStage.Five;
		gameState.currentUserLevel = GameState.UserLevel.Seven;
		// The horse stealing stage starts at LeftTipi so its own progress is tracked from the
		// beginning.
		gameState.horseStealingStage = GameState.HorseStealingStage.LeftTipi;
		gameState.SetTaskCompleted ("herb-picking-scenario-1");
		gameState.SetTaskCompleted ("herb-picking-scenario-2");
		gameState.SetTaskCompleted ("pit-jumping-scenario");
		gameState.SetTaskCompleted ("bison-hunt");
		gameState.SetTaskCompleted ("berry-picking-scenario");

		AddSecondGameStageAssets ();
		AddThirdGameStageAssets ();
		AddFourthGameStageAssets ();
		AddFifthGameStageAssets ();
		GoToFifthGameStageStart ();
		GameController.controller.UpdateGameState ();
		foreach (SignManager s in mainPathSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in firstGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in firstAndThirdGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in secondGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in thirdGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in fourthGameStageSigns) {
			s.MakeInvisible();
		}
		foreach (SignManager s in fifthGameStageSigns) {
			s.MakeVisible();
			s.PointSignAwayFromTipi();
		}
		constrainToPath.SetCurrentPath ("Path To Horse Corral");
	}

	private void GoToFifthGameStageStart () {
		Transform fifthLevelMarkerTransform = GameObject.Find ("Level5StartMarker").transform;
		player.transform.position = fifthLevelMarkerTransform.position;
		player.transform.rotation = fifthLevelMarkerTransform.rotation;
	}
	
	private void GoToFourthGameStageStart () {
		Transform fourthLevelMarkerTransform = GameObject.Find ("Level4StartMarker").transform;
		player.transform.position = fourthLevelMarkerTransform.position;
		player.transform.rotation = fourthLevelMarkerTransform.rotation;
		
	}
	
	private void MakeObjectsActive (GameObject[] theObjects, bool isActive) {
		foreach (GameObject o in theObjects) {
			o.SetActive (isActive);
		}
	}

	/// <summary>
	/// Each GoBack method turns the main path signs, plus that level's own signs where it has them,
	/// toward the tipi and switches the enforced path to the matching return path.
	/// </summary>
	public void Level1GoBack () {
		foreach (SignManager s in mainPathSigns) {
			s.MakeVisible();
			s.PointSignAtTipi();
		}
		constrainToPath.SetCurrentPath ("Return From Flowers Path");
	}

	public void Level2GoBack () {
		foreach (SignManager s in mainPathSigns) {
			s.MakeVisible();
			s.PointSignAtTipi();
		}
		constrainToPath.SetCurrentPath ("Return Path From Pits");
	}

	public void Level3GoBack () {
		foreach (SignManager s in mainPathSigns) {
			s.MakeVisible();
			s.PointSignAtTipi();
		}
		foreach (SignManager s in firstAndThirdGameStageSigns) {
			s.PointSignAtTipi();
		}
		foreach (SignManager s in thirdGameStageSigns) {
			s.PointSignAtTipi();
		}
		constrainToPath.SetCurrentPath ("Return Path From Buffalos");
	}

	public void Level4GoBack () {
		foreach (SignManager s in mainPathSigns) {
			s.MakeVisible();
			s.PointSignAtTipi();
		}
		foreach (SignManager s in fourthGameStageSigns) {
			s.PointSignAtTipi();
		}
		constrainToPath.SetCurrentPath ("Return Path From Berries");
	}

	public void Level5GoBack () {
		foreach (SignManager s in mainPathSigns) {
			s.MakeVisible();
			s.PointSignAtTipi();
		}
		foreach (SignManager s in fifthGameStageSigns) {
			s.PointSignAtTipi();
		}
		constrainToPath.SetCurrentPath ("Return Path From Horse Corral");
	}

	/// <summary>
	/// All tasks are cleared before the stage start method marks the earlier ones completed again,
	/// so tasks from later stages do not carry over. Values other than 2 to 5 do nothing.
	/// </summary>
	public void GoToLevel (int theLevel) {
		if (theLevel == 2) {
			gameState.ResetAllTasks();
			StartSecondGameStage ();
		} else if (theLevel == 3) {
			gameState.ResetAllTasks();
			StartThirdGameStage ();
		} else if (theLevel == 4) {
			gameState.ResetAllTasks();
			StartFourthGameStage ();
		} else if (theLevel == 5) {
			gameState.ResetAllTasks();
			StartFifthGameStage ();
		}
	}

	/// <summary>
	/// AddUniqueToInventory is used so that calling this from several stage starts does not give
	/// duplicate items.
	/// </summary>
	public void AddSecondGameStageAssets () {
		GameState.TheState ().AddUniqueToInventory ("knife");
	}

	private void AddThirdGameStageAssets () {
		GameState.TheState ().AddUniqueToInventory ("lance");
	}

	private void AddFourthGameStageAssets () {
		
	}

	private void AddFifthGameStageAssets () {
		GameState.TheState ().AddUniqueToInventory ("tomahawk");
	}
}
