/*
 * Sets up the pit-jumping course on the first trigger entry. It makes the barrier solid, saves the
 * player's slope limit, jump heights and sliding speed, replaces them with course values, and
 * moves the player onto the pit path. RestorePlayerSettings writes the saved values back, so it
 * only restores real values after that first entry.
 */
using UnityEngine;

public class PitGateEntrance : MonoBehaviour {
	public Collider barrier;

	private GameObject player;
	private CharacterController playerController;
	private CharacterMotor playerMotor;
	private float slopeLimit;
	private float baseHeight;
	private float extraHeight;
	private float slidingSpeed;
	private bool firstTrigger = true;

	void Start() {
		player = GameObject.FindGameObjectWithTag("Player");
		playerController = player.GetComponent<CharacterController>();
		playerMotor = player.GetComponent<CharacterMotor>();
	}

	void OnTriggerEnter(Collider other) {
		// Any entering collider counts, since there is no tag check.
		if (firstTrigger) {
			firstTrigger = false;
			// With isTrigger off, the barrier blocks movement instead of only reporting entry.
			barrier.isTrigger = false;
			slopeLimit = playerController.slopeLimit;
			playerController.slopeLimit = 7f;
			baseHeight = playerMotor.jumping.baseHeight;
			playerMotor.jumping.baseHeight = 4.0f;
			extraHeight = playerMotor.jumping.extraHeight;
			playerMotor.jumping.extraHeight = 4.0f;
			slidingSpeed = playerMotor.sliding.slidingSpeed;
			playerMotor.sliding.slidingSpeed = 20f;
			player.GetComponent<ConstrainToPath>().SetCurrentPath("Path Over Pits");
		}
	}

	public void RestorePlayerSettings() {
		playerController.slopeLimit = slopeLimit;
		playerMotor.jumping.baseHeight = baseHeight;
		playerMotor.jumping.extraHeight = extraHeight;
		playerMotor.sliding.slidingSpeed = slidingSpeed;
	}
}
