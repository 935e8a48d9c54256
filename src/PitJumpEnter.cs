/*
 * Makes each pit solid once the player is airborne inside it. A static list of live pits lets
 * ResetPitColliders turn every pit back into a trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class PitJumpEnter : MonoBehaviour {

	private static List<PitJumpEnter> pitList = new List<PitJumpEnter>();
	private GameObject pitCollider;

	void Start() {
		pitCollider = transform.parent.gameObject;
		pitList.Add(this);
	}

	void OnTriggerEnter(Collider other) {
		// The entering object must have a CharacterController; when it is not grounded, the player
		// has jumped in, so the parent pit collider becomes solid.
		if (!other.gameObject.GetComponent<CharacterController>().isGrounded) {
			pitCollider.GetComponent<Collider>().isTrigger = false;
			GameState.TheState().pitJumpingStage = GameState.PitJumpingStage.PastEntryGate;
		}
	}

	// A pit of an unloaded scene is not reset
	void OnDestroy() {
		pitList.Remove(this);
	}

	private void ResetPitCollider() {
		pitCollider.GetComponent<Collider>().isTrigger = true;
	}

	public static void ResetPitColliders() {
		foreach (PitJumpEnter pit in pitList) {
			pit.ResetPitCollider();
		}
	}
}
