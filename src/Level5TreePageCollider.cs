/*
 * Advances level five from leaving the tipi to passing the tree test. On the first qualifying
 * trigger entry it stops the entrance's background sound, opens the tree input page in the web
 * page and adds 100 points.
 */
using UnityEngine;

public class Level5TreePageCollider : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		if (GameState.TheState().currentGameStage == GameState.GameStage.Five
		    && firstTime
		  	&& GameState.TheState().horseStealingStage == GameState.HorseStealingStage.LeftTipi) {
			// Never reset, so this fires once even if the stage later returns to LeftTipi.
			firstTime = false;
			GameObject.Find("Entrance Trigger").GetComponent<BackgroundSound>().StopBackgroundSound();
			GameController.controller.RunWebFunction("ShowInputTreePage", "", "", "");
			GameState.TheState().score += 100;
			GameState.TheState().horseStealingStage = GameState.HorseStealingStage.PassedTreeTest;
		}
	}

	private bool firstTime = true;
}
