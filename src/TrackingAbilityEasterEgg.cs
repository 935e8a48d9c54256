/*
 * Makes the attached EasterEggMovie's trigger test pass only while the player is on the horse
 * during horse stealing.
 */
using UnityEngine;

public class TrackingAbilityEasterEgg : MonoBehaviour {

	void Start() {
		EasterEggMovie theMovie = GetComponent <EasterEggMovie> ();
		if (theMovie != null) {
			theMovie.triggerTest = TriggerTest;
		}
	}

	private bool TriggerTest() {
		return GameState.TheState ().horseStealingStage == GameState.HorseStealingStage.OnHorse; 
	}

}
