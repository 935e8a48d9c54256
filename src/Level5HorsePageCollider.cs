/*
 * Advances the level-five horse-stealing sequence from the tree test to the horse test. On the
 * first qualifying trigger entry it stops the tipi background sound, asks the web page to show the
 * horse input page, shows the corral instructions full screen, adds 100 points and records the new
 * stage.
 */
using UnityEngine;

public class Level5HorsePageCollider : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		// All three checks must hold, and firstTime is never set back to true, so after one
		// success every later entry only prints the current state.
		if (GameState.TheState().currentGameStage == GameState.GameStage.Five
		    && firstTime
		    && GameState.TheState().horseStealingStage == GameState.HorseStealingStage.PassedTreeTest) {
			firstTime = false;
			TipiEntrance.TheEntrance().GetComponent<BackgroundSound>().StopBackgroundSound();
			GameController.controller.RunWebFunction("ShowInputHorsePage", "", "", "");
			GameHUD.TheGameHUD().PutFullScreenText(horseString);
			GameState.TheState().score += 100;
			GameState.TheState().horseStealingStage = GameState.HorseStealingStage.PassedHorseTest;
		} else {
			print("Couldn't trigger horse collider.");
			print("GameState.TheState ().currentGameStage = " + GameState.TheState().currentGameStage);
			print("GameState.TheState ().horseStealingStage = " + GameState.TheState ().horseStealingStage);
			print("firstTime = " + firstTime);
		}
	}

	private bool firstTime = true;

	private const string horseString = "The corral is straight ahead!\n\nUse your tomahawk to cut the rope and open the gate.\n\nUse the 'b' key to get your tomahawk and then press the 'x' key to cut the rope.";
}
