/*
 * The first arrow to hit a live wolf kills it and raises a kill count shared by all wolves. When
 * the count reaches the wolf number, WolfScene.AllWolvesDead runs 3 seconds later.
 */
using UnityEngine;

public class WolfKill : MonoBehaviour {
	private bool deadWolf = false;
	public static int deadWolfCount = 0;
	private GameState gameState ;
	
	void Start() {
		if (gameState == null) {
		    gameState = GameState.TheState ();
		}
	}
	
	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.tag == "arrow") {
			// An arrow that hits a dead wolf is still destroyed but does not count again.
			if (deadWolf == false) {
				KillWolf(true);
				deadWolfCount++;
				if (deadWolfCount >= gameState.currentNumberOfWolves) {
					GameObject.FindWithTag("WolfTreeEmpty").GetComponent<WolfScene>().Invoke("AllWolvesDead", 3);	
				}
			}
			
			Destroy(collision.gameObject);
		}
	}
	
	
	
	public void KillWolf (bool withSound = true) {
			print ("A palpable hit!");
			
			gameObject.GetComponent<SWS.splineMove>().Pause();
			GetComponent<AudioSource>().Stop();
			if (withSound) {
				GetComponent<AudioSource>().Play();
			}
			
			transform.GetComponent<Animation>().CrossFade("WolfDies 2", 0.3f);
			
			deadWolf = true;
	}
	
	public void UnkillWolf () {
		deadWolf = false;
	}
	
	public bool IsDead () {
		return deadWolf;
	}
}
