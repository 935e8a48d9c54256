/*
 * Routes messages from the web page into the 3D game. The page calls WebPlayerMessage with a JSON
 * string, and its messageID field picks a handler from a table built in Start. Handlers read
 * optional fields with fixed defaults, update the shared GameState singleton and drive the
 * TipiEntrance on the "Entrance Trigger" object, often restarting background sound. A restore
 * reloads GameState from a saved string and picks the page or stage to show from the stored stage,
 * level and HTML checkpoint. All fields are static and filled in Start, so Start must run before
 * any message arrives.
 */
using UnityEngine;

public class WebPlayerMessageScript : MonoBehaviour {
	private static GameObject entrance ;
	private static TipiEntrance tipiEntrance;
	private static GameState gameState;
	
	/// <summary>
	/// These are the messageID values the page sends; each is bound to its handler in Start, and
	/// updateGameStateAndQuit is also used as the name of the page function called back.
	/// </summary>
	private const string startLevelZeroID = "StartLevelZero";
	private const string startFirstHerbSearchID = "StartHerbSearch";
	private const string startSecondHerbSearchID = "StartSecondHerbHunt";
	private const string restartCurrentHerbHuntID = "RestartCurrentHerbHunt";
	private const string startSecondGameStageID = "StartSecondGameStage";
	private const string startThirdGameStageID = "StartThirdGameStage";
	private const string startFourthGameStageID = "StartFourthGameStage";
	private const string startFifthGameStageID = "StartFifthGameStage";
	private const string newUserID = "NewUser";
	private const string restoreGameStateID = "RestoreGameState";
	private const string firstGameStageCompletedID = "FirstGameStageCompleted";
	private const string showingGamePlayer = "ShowingGamePlayer";
	private const string updateGameStateAndQuit = "UpdateGameStateAndQuit";
	private const string resumeGame = "ResumeGame";
	private const string goToNextGameStage = "GoToNextGameStage";
	private const string setUserLevelID = "SetUserLevel";
	private const string setHTMLCheckpoint = "SetHTMLCheckpoint";
	private const string SetFirstHerbHuntCompletedID = "SetFirstHerbHuntCompleted";
	private const string FinishPitText = "Run back and tell the tribe about the settlers!\nRemember, the settlers have eight (8) tents. There are seven (7) settlers in each tent!";
	
	private static System.Collections.Generic.Dictionary<string, System.Action<JSONData>> methodDispatch;
	
	void Start () {
		// A new table is built on every Start, so a second instance replaces the handlers rather
		// than adding to them; lookups are case-sensitive.
		methodDispatch = new System.Collections.Generic.Dictionary<string, System.Action<JSONData>> ();
		
		methodDispatch [startLevelZeroID] = StartLevelZero;
		methodDispatch [startFirstHerbSearchID] = StartFirstHerbSearch;
		methodDispatch [startSecondHerbSearchID] = StartSecondHerbHunt;
		methodDispatch [restartCurrentHerbHuntID] = RestartCurrentHerbHunt;
		methodDispatch [startSecondGameStageID] = StartSecondGameStage;
		methodDispatch [startThirdGameStageID] = StartThirdGameStage;
		methodDispatch [startFourthGameStageID] = StartFourthGameStage;
		methodDispatch [startFifthGameStageID] = StartFifthGameStage;
		methodDispatch [newUserID] = NewUser;
		methodDispatch [restoreGameStateID] = RestoreGameData;
		methodDispatch [firstGameStageCompletedID] = FirstGameStageCompleted;
		methodDispatch [showingGamePlayer] = ShowingGamePlayer;
		methodDispatch [updateGameStateAndQuit] = UpdateGameStateAndQuit;
		methodDispatch [resumeGame] = ResumeGame;
		methodDispatch [goToNextGameStage] = GoToNextGameLevel;
		methodDispatch [setUserLevelID] = SetUserLevel;
		methodDispatch [setHTMLCheckpoint] = SetHTMLCheckpoint;
		methodDispatch [SetFirstHerbHuntCompletedID] = SetFirstHerbHuntCompleted;
		
		// Most handlers use tipiEntrance without a check, so this object must exist; if it is
		// missing, only this error is logged.
		entrance = GameObject.Find ("Entrance Trigger");
		if (entrance != null) {
			tipiEntrance = entrance.GetComponent<TipiEntrance> ();
		} else {
			Debug.LogError ("WebPlayerMessageScript could not find object Entrance Trigger!!!");
		}
		
		gameState = GameState.TheState ();

	}
	
	private static void StartLevelZero (JSONData message) {
		StartScript.DoStartLevelZero ();
	}
	
	/// <summary>
	/// Sets user level Two, then reads each field only when present, so a null message or missing
	/// keys give 7 wolves, 5 arrows per wolf, 8 people and 3 herbs.
	/// </summary>
	private static void StartFirstHerbSearch(JSONData message) {
		print("Starting StartFirstHerbSearch");
		
		gameState.currentUserLevel = GameState.UserLevel.Two;
		
		if ( (message != null) && (message.HasKey("numberOfWolves")) ) {
			gameState.currentNumberOfWolves = message.At("numberOfWolves").GetInt();
		} else {
			gameState.currentNumberOfWolves = 7; // default
		}
			
		if (  (message != null) && (message.HasKey("numberOfArrowsPerWolf")) ) {
			gameState.currentNumberOfArrowsPerWolf = message.At("numberOfArrowsPerWolf").GetInt();
		} else {
			gameState.currentNumberOfArrowsPerWolf = 5; // default
		}
		
		// People and herbs are taken only as a pair: if either key is missing, both fall back to
		// the defaults.
		if ( (message != null) && (message.HasKey ("numberOfPeople")) &&  (message.HasKey("numberOfHerbs")) ) {
			int people = message.At("numberOfPeople").GetInt();
			int herbs = message.At("numberOfHerbs").GetInt();
			
			tipiEntrance.BeginFirstHerbHunt(people, herbs);
		} else {
			// default values
			tipiEntrance.BeginFirstHerbHunt(8, 3);
		}
		
		tipiEntrance.backgroundSound.StartBackgroundSound();
	}
	
	private static void SetFirstHerbHuntCompleted(JSONData message) {
		Debug.Log("Called SetFirstHerbHuntCompleted");
		gameState.SetTaskCompleted("herb-picking-scenario-1");
		GameController.controller.UpdateGameState();
	}
	
	/// <summary>
	/// Marks scenario 1 done and scenario 2 current before reading fields, with defaults of 8
	/// wolves, 6 arrows per wolf, 24 people and 4 herbs; the user level is left as it is.
	/// </summary>
	private static void StartSecondHerbHunt(JSONData message) {
		print("Starting StartSecondHerbHunt");
		gameState.SetTaskCompleted("herb-picking-scenario-1");
		gameState.SetCurrentTask("herb-picking-scenario-2");
		
		
		if ( (message != null) && (message.HasKey("numberOfWolves")) ) {
			gameState.currentNumberOfWolves = message.At("numberOfWolves").GetInt();
		} else {
			gameState.currentNumberOfWolves = 8; // default
		}
		
		if (  (message != null) && (message.HasKey("numberOfArrowsPerWolf")) ) {
			gameState.currentNumberOfArrowsPerWolf = message.At("numberOfArrowsPerWolf").GetInt();
		} else {
			gameState.currentNumberOfArrowsPerWolf = 6; // default
		}
		
		if ( (message != null) && (message.HasKey ("numberOfPeople")) &&  (message.HasKey("numberOfHerbs")) ) {
			int people = message.At("numberOfPeople").GetInt();
			int herbs = message.At("numberOfHerbs").GetInt();
			
			tipiEntrance.BeginSecondHerbHunt(people, herbs);
		} else {
			// default values
			tipiEntrance.BeginSecondHerbHunt(24, 4);
		}
		
		tipiEntrance.backgroundSound.StartBackgroundSound();
	}
	
	/// <summary>
	/// Chooses the hunt by whether scenario 1 is recorded as done and passes the same message on,
	/// so its fields still override the defaults.
	/// </summary>
	private static void RestartCurrentHerbHunt(JSONData message) {
		if (gameState.GetTaskCompleted("herb-picking-scenario-1")) {
			StartSecondHerbHunt(message);
		} else {
			StartFirstHerbSearch(message);
		}
		
		tipiEntrance.backgroundSound.StartBackgroundSound();
	}
	
	/// <summary>
	/// The stage starters ignore the message and only delegate to TipiEntrance, then restart
	/// background sound.
	/// </summary>
	private static void StartSecondGameStage(JSONData message) {
		tipiEntrance.StartSecondGameStage(true);
		tipiEntrance.backgroundSound.StartBackgroundSound();
	}
	
	private static void StartThirdGameStage(JSONData message) {
		tipiEntrance.StartThirdGameStage();
		tipiEntrance.backgroundSound.StartBackgroundSound();
	}
	
	private static void StartFourthGameStage(JSONData message) {
		tipiEntrance.StartFourthGameStage();
		tipiEntrance.backgroundSound.StartBackgroundSound();
	}
	
	private static void StartFifthGameStage(JSONData message) {
		tipiEntrance.StartFifthGameStage();
		tipiEntrance.backgroundSound.StartBackgroundSound();
	}
	
	/// <summary>
	/// Changes volumes only when both keys are present; if either is missing, neither volume
	/// changes.
	/// </summary>
	private static void SetBackgroundVolume(JSONData message) {
		if (message.HasKey("backgroundForestVolume") && message.HasKey("backgroundCampVolume")) {
			float forestVolume = message.At("backgroundForestVolume").GetFloat();
			float campVolume = message.At("backgroundCampVolume").GetFloat();
			
			BackgroundSound background = tipiEntrance.GetComponent<BackgroundSound>();
			background.SetBackgroundCampVolume(campVolume);
			background.SetBackgroundForestVolume(forestVolume);
		}
	}
	
	/// <summary>
	/// Needs a username field: it becomes the user ID and a state update is sent before volumes are
	/// applied and the StartHere object's intro text is shown.
	/// </summary>
	private static void NewUser (JSONData message) {
		Debug.Log ("For message NewUser, message = " + message.At("username").GetString());
		
		gameState.userID = message.At("username").GetString();
		gameState.SendGameStateUpdateMessage();
		
		SetBackgroundVolume(message);
		
		GameObject startScript = GameObject.Find("StartHere");
		startScript.GetComponent<StartScript>().ShowInitialText();
	}
	
	
	/// <summary>
	/// GameState.restoring stays true while the saved state is applied and is set back to false
	/// after the stage switch.
	/// </summary>
	private static void RestoreGameData(JSONData message) {
		GameState.restoring = true;
		
		Debug.Log ("For message RestoreGameState, message = " + message.At("username").GetString());
		
		// The saved state is loaded first, so the switch below decides from restored values.
		gameState.Initialize(message.At("gameState").GetString());
		
		SetBackgroundVolume(message);
		
		// In stage One, level Zero goes to a page by its sub-stage, and other sub-stages open no
		// page; level One goes to an intro page; any other level re-enters the tipi for a herb
		// hunt. Stages Three to Five restart the stage, then open the saved HTML checkpoint, or a
		// fixed page or page function when none is stored.
		switch (gameState.currentGameStage) {
		case GameState.GameStage.One:
			if (gameState.currentUserLevel == GameState.UserLevel.Zero) {
				switch (gameState.levelZeroStage) {
				case GameState.LevelZeroStage.StartOfGame:
				case GameState.LevelZeroStage.UserNameFormDone:
					GameController.controller.GoToPage ("inputform2/inputwho.html");
					break;
				case GameState.LevelZeroStage.UserInfoFormDone:
					GameController.controller.GoToPage ("spirit_intro1.html");
					break;
				}
			} else if (gameState.currentUserLevel == GameState.UserLevel.One) {
				GameController.controller.GoToPage ("spirit_intro4.html");
			} else {
				// User Level 2
				// Determine which herb hunt we need to go to
				if (gameState.GetTaskCompleted ("herb-picking-scenario-1") == false) {
					// The herb search page gets 24 before scenario 1 is done and 96 after.
					GameController.controller.RunFunctionOnCurrentPage ("SetHerbSearchParams", "false", "24", "");
				} else {
					GameController.controller.RunFunctionOnCurrentPage ("SetHerbSearchParams", "false", "96", "");
				}
				
				// outsideOfTipi is cleared and stage One reset before the entrance is triggered by
				// hand.
				gameState.outsideOfTipi = false;
				GameState.TheState ().ResetGameStage (GameState.GameStage.One);
				Debug.Log("RestoreGameData: Stage 1, calling tipiEntrance.ManualTriggerEnter");
				tipiEntrance.ManualTriggerEnter ();
			}
			break;
		case GameState.GameStage.Two:
			gameState.outsideOfTipi = false;
			GameState.TheState ().ResetGameStage (GameState.GameStage.Two);
			GameController.controller.GoToPage ("problems1.html");
			break;
		case GameState.GameStage.Three:
			gameState.outsideOfTipi = false;
			GameState.TheState ().ResetGameStage (GameState.GameStage.Three);
			tipiEntrance.StartThirdGameStage ();
			if (gameState.htmlCheckpoint == null) {
				GameController.controller.RunWebFunction("PlayGrandfatherSettlers", "", "", "");
			} else {
				GameController.controller.GoToPage (gameState.htmlCheckpoint);
			}
			break;
		case GameState.GameStage.Four:
			gameState.outsideOfTipi = false;
			GameState.TheState ().ResetGameStage (GameState.GameStage.Four);
			tipiEntrance.StartFourthGameStage ();
			if (gameState.htmlCheckpoint == null) {
				GameController.controller.RunWebFunction("ShowFormAfterFirstBuffaloHunt", "", "", "");
			} else {
				GameController.controller.GoToPage (gameState.htmlCheckpoint);
			}
			break;
		case GameState.GameStage.Five:
			gameState.outsideOfTipi = false;
			GameState.TheState ().ResetGameStage(GameState.GameStage.Five);
			tipiEntrance.StartFifthGameStage();
			if (gameState.htmlCheckpoint == null) {
				GameController.controller.GoToPage("numberline.html");
			} else {
				GameController.controller.GoToPage(gameState.htmlCheckpoint);
			}
			break;
		}
		
		GameState.restoring = false;
	}
	
	/// <summary>
	/// Hands control back to the 3D world: marks the player outside the tipi, drops the HTML
	/// checkpoint, runs the queued resume hooks, then reports the state.
	/// </summary>
	private static void ShowingGamePlayer (JSONData message) {
		print(showingGamePlayer);
		
		GameController.controller.SwitchTo3DWorld();
		gameState.outsideOfTipi = true;
		gameState.htmlCheckpoint = null;
		ResumeGame (message);
		GameController.controller.UpdateGameState ();
	}
	
	private static void FirstGameStageCompleted (JSONData message) {
		gameState.currentGameStage = GameState.GameStage.Two;
		gameState.SetTaskCompleted("herb-picking-scenario-2");
		tipiEntrance.AddSecondGameStageAssets ();
		GameController.controller.UpdateGameState();
	}
	
	/// <summary>
	/// Parses the whole string as JSON and passes it to the handler for its messageID, which then
	/// reads its own fields; an unknown ID is only logged.
	/// </summary>
	public void WebPlayerMessage (string msg) {
		Debug.Log ("WebPlayerMessage called with: " + msg);
		JSONData message = new JSONData (msg);
		string messageID = message.At ("messageID").GetString ();
		
		if (methodDispatch.ContainsKey (messageID)) {
			print ("Received WebPlayerMessage with messageID: " + messageID);
			methodDispatch [messageID](message);
		} else {
			print ("Unknown or missing messageID in message: " + msg);
		}
	}
	
	public void GoToLevel (int theLevel) {
		tipiEntrance.GoToLevel (theLevel);
	}
	
	/// <summary>
	/// Moves from stage Two, Three or Four to the next level; for example, stage Three calls
	/// GoToLevel(4). Other stages do nothing.
	/// </summary>
	public void GoToNextGameLevel(JSONData message) {
		switch (gameState.currentGameStage) {
		case GameState.GameStage.Two:
			GoToLevel(3);
			break;
		case GameState.GameStage.Three:
			GoToLevel (4);
			break;
		case GameState.GameStage.Four:
			GoToLevel (5);
			break;
		}
	}
	
	/// <summary>
	/// level is required; stage is passed on only when present, choosing the two-argument
	/// SetUserLevel.
	/// </summary>
	public void SetUserLevel (JSONData message) {
		string level = message.At ("level").GetString ();
		
		if (message.HasKey("stage")) {
			string stage = message.At ("stage").GetString ();
			GameState.TheState ().SetUserLevel (level, stage);
		} else {
			GameState.TheState ().SetUserLevel (level);
		}
	}
	
	/// <summary>
	/// This url is what RestoreGameData opens for stages Three to Five; ShowingGamePlayer sets it
	/// back to null.
	/// </summary>
	public void SetHTMLCheckpoint (JSONData message) {
		string url = message.At ("url").GetString ();
		GameState.TheState ().htmlCheckpoint = url;
		GameController.controller.UpdateGameState ();
	}
	
	private static void UpdateGameStateAndQuit(JSONData message) {
		GameController.controller.RunWebFunction(updateGameStateAndQuit, gameState.JSONForCurrentState(),"","");
	}
	
	// STUFF THAT HTML causes 3D WORLD TO DO!!!!
	public delegate void ResumeFunc();
	/// <summary>
	/// Multicast delegate that collects one-shot callbacks; hooks run in the order added, and a
	/// hook added twice runs twice.
	/// </summary>
	private static ResumeFunc resumeHook;
	public static void AddResumeHook(ResumeFunc hook) {
		resumeHook += hook;
	}
	
	/// <summary>
	/// Runs every queued hook once, then clears them all; a hook added while they run is dropped
	/// too.
	/// </summary>
	private static void ResumeGame(JSONData message) {
		if (resumeHook != null) {
			resumeHook();
		}
		
		resumeHook = null;
	}
}
