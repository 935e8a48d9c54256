/*
 * Shows the exit hint once when the level-zero player enters, and re-arms through the player's
 * restart handler so the hint appears again after each restart.
 */
using UnityEngine;

public class LevelZeroProblemCollider : MonoBehaviour
{
	private bool firstTime = true;

	void Start() { 
		LevelZeroPlayer.restartHandler += () => firstTime = true;
	}

	void OnTriggerEnter (Collider other) {
		if (firstTime && other.CompareTag("level0player")) {
			firstTime = false;
			GameHUD.ShowMessage("Exit at the place where the sum equals 12.");
		}
	}
}
