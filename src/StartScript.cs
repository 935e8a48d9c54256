/*
 * Sets up the start of play: it switches between the normal player and the level 0 player, puts
 * the player on the opening path once they stand in this trigger, and shows the instruction text.
 * Awake looks up both players. The static singleton lets other code start or end level 0 through
 * the static methods.
 */
using UnityEngine;


//************************************************************************************
//	Script to trigger downstream scripts when the game starts
//
//	StartScript attached to RenderLayer, which is the instance of the exterior scene which gets rendered on the CD
//
//************************************************************************************

public class StartScript : MonoBehaviour
{
	private bool starting = true;
	private string startText = "Follow the path to the Tipis.\nYou will see a sign over the one you seek.\n\nUse the arrow keys to move.\nHold down the shift key at the same time to run.\n\nYou can also use w/a/s/d keys to move.\n(w = forward, s = backward, a = turn left, d = turn right)\n\nPress return or enter or click the 'OK' button to continue.";
	/// <summary>
	/// Holds the most recently awoken instance; the static Do methods do nothing while it is null.
	/// </summary>
	private static StartScript singleton; // For old protocol. Deprecated. DANGER!
	private GameObject player;
	private GameObject playerLevel0;
	public bool startLevelZero;
	private const string level0PlayerName = "Level 0 First Person Controller";
	
	void Awake ()
	{
		singleton = this;
		player = GameObject.FindWithTag ("Player");
		playerLevel0 = GameObject.Find (level0PlayerName);
		// GameObject.Find does not return inactive objects, so the level 0 player must be found
		// before it is deactivated here.
		playerLevel0.SetActive (false);
	}
	
	void Start ()
	{
		foreach (Resolution resolution in Screen.resolutions)
		{
			print (resolution.width + "x" + resolution.height);
		}
		// Sets a 1024 by 700 window; the printed list only reports the resolutions the display
		// supports.
		Screen.SetResolution (1024, 700, false);
	}
	
	void Update ()
	{
		// Ticking startLevelZero in the inspector while in the editor runs the same switch as
		// StartLevelZero. It runs once, because the flag is cleared first.
		if (startLevelZero && Application.isEditor)
		{
			startLevelZero = false;
			player.SetActive (false);
			playerLevel0.SetActive (true);
			GameController.controller.SwitchTo3DWorld ();
			LevelZeroPlayer lzp = playerLevel0.GetComponent<LevelZeroPlayer> ();
			if (lzp != null)
			{
				lzp.BeginLevelZero ();
			}
		}
	}
	
	void OnTriggerStay (Collider other)
	{
		if (starting && other.CompareTag ("Player") && GameState.TheState().currentGameStage == GameState.GameStage.One)
		{
			print ("StartHere saw collision");
			// Cleared first so the path is set only once, on the first physics step with the
			// player inside while no stage has begun.
			starting = false;
			GameObject.FindWithTag ("Player").GetComponent<ConstrainToPath> ().SetCurrentPath ("Start Path To Tipi");
		}
	}
	
	public void ShowInitialText ()
	{
		GameHUD.TheGameHUD ().PutFullScreenText (startText, null);
	}

	private void StartLevelZero ()
	{
		startLevelZero = false;
		player.SetActive (false);
		playerLevel0.SetActive (true);
		GameController.controller.SwitchTo3DWorld ();
		LevelZeroPlayer lzp = playerLevel0.GetComponent<LevelZeroPlayer> ();
		if (lzp != null)
		{
			lzp.BeginLevelZero ();
		}
	}
	
	private void DisableLevelZeroPlayer ()
	{
		player.SetActive (true);
		playerLevel0.SetActive (false);
	}
	
	public static void DoStartLevelZero ()
	{
		if (singleton != null)
		{
			singleton.StartLevelZero ();
		}
	}
	
	public static void DoDisableLevelZeroPlayer ()
	{
		if (singleton != null)
		{
			singleton.DisableLevelZeroPlayer ();
		}
	}
};
