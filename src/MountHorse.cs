/*
 * Switches control from the walking player to the horse when the Player-tagged object enters. The
 * horse camera and listener take over, the player is deactivated, and the horse follows the return
 * path. The horse-stealing task is marked done, and the corral rope dissolves after one second if
 * the gate is still closed.
 */
using UnityEngine;

public class MountHorse : MonoBehaviour {
	private const string horseText = "You are on the horse!\n\nRide back to the camp as fast as you can!";

	void Start() {
		// The horse's listener stays off until SwitchToHorse turns it on.
		transform.root.gameObject.GetComponentInChildren<AudioListener>().enabled = false;			
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			TipiEntrance entrance = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
			SwitchToHorse();
			GameHUD.TheGameHUD().PutFullScreenText(horseText);
			GameState.TheState().SetTaskCompleted("horse-stealing-scenario");
			GameState.TheState().horseStealingStage = GameState.HorseStealingStage.OnHorse;
			entrance.Level5GoBack();
			DissolveRope rope = GameObject.Find("rope_low_poly_truncated").GetComponent<DissolveRope>();
			if (!rope.GateIsOpen) rope.Invoke("Dissolve_Rope", 1.0f);
		}
	}

	public void SwitchToHorse() {
		GameObject.Find("Horse Camera").GetComponent<Camera>().enabled = true;
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
		GameObject.FindWithTag("Player").SetActive(false);
		transform.root.gameObject.GetComponentInChildren<RootMotionCharacterControlOyateHorse>().respondsToInput = true;
		transform.root.gameObject.GetComponentInChildren<AudioListener>().enabled = true;	
		transform.root.gameObject.GetComponentInChildren<ConstrainToPath>().SetCurrentPath("Return Path From Horse Corral");
	}
}
