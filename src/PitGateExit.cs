/*
 * Finishes the pit-jumping course when something leaves this trigger. It turns the exit solid,
 * restores the player's movement settings, asks the web player to play the settlers movie and
 * awards 200 points. One second later it moves the player to the return marker, shows the finish
 * text, marks the task complete and sends a game state update.
 */
using UnityEngine;
using System.Collections;

public class PitGateExit : MonoBehaviour {

	public static string FinishPitText = "You escaped from the pits!\n\nNow hurry back on the path ahead before the settlers change their mind!";
	
	private GameObject player;
	private GameHUD hud;
	private GameObject finishMarker;
	private TipiEntrance entrance;

	void Start() {
		player = GameObject.FindGameObjectWithTag("Player");
		hud = GameHUD.TheGameHUD();
		finishMarker = GameObject.Find("PitReturnMarker");
		entrance = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
	}

	void OnTriggerExit(Collider other) {
		// Making this collider solid stops further trigger exits from it, so the rest runs once.
		GetComponent<Collider>().isTrigger = false;
		GameObject.Find("PitGateCollider").GetComponent<PitGateEntrance>().RestorePlayerSettings();
		entrance.ReturnToWebPlayerWithMessage("PlaySettlersMovie", "", "", "");
		StartCoroutine(DelayedGoToReturnPath());
		GameState.TheState().score += 200;
		GameState.TheState().pitJumpingStage = GameState.PitJumpingStage.PastAllPits;
	}

	IEnumerator DelayedGoToReturnPath() {
		// The one-second wait delays the teleport and finish text until after the movie request.
		yield return new WaitForSeconds(1);
		GoToReturnPath();
	}

	void GoToReturnPath() {
		GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>().Level2GoBack();
		hud.PutFullScreenText(FinishPitText);
		player.transform.position = finishMarker.transform.position;
		player.transform.rotation = finishMarker.transform.rotation;
		GameState.TheState().SetTaskCompleted("pit-jumping-scenario");
		GameState.TheState().SendGameStateUpdateMessage();
	}
	
}
