/*
 * Shows, hides and throws the player's melee weapons, which are child objects found by tag.
 * ArmWithItem and Disarm switch which weapon model is visible; SetUpWeaponForKill supplies a
 * target transform and a callback. When Fire1 is held with a target set, Update clones the held
 * weapon, flies the clone to the target over duration seconds with an optional sideways arc and
 * sparkles, then runs the callback and removes the clone. The callback can set
 * killDelegateSucceeded to false to keep the target and callback for another throw.
 */
using UnityEngine;

public class WeaponHandler : MonoBehaviour {

	public float duration = 0.5f;
	private string currentWeapon;
	private GameObject knife;
	private GameObject spear;
	private GameObject tomahawk;
	/// <summary>
	/// Name of the weapon being thrown; set when a throw starts and cleared only after the kill
	/// callback runs, so the callback can read it.
	/// </summary>
	public string killWeapon;
	public GameObject bowAndArrow;
	public GameObject wolf;
	public Transform destinationWeapon;
	public delegate void KillDelegate();
	/// <summary>
	/// Reset to true just before the kill callback runs; the callback sets it to false to keep the
	/// same target and callback armed.
	/// </summary>
	public bool killDelegateSucceeded = true;
	private bool animationIsPlaying;
	private float timeElapsed;
	/// <summary>
	/// Size of the sideways arc; zero or less gives a straight flight.
	/// </summary>
	public float yBias;
	private Vector3 biasVector;
	private Transform sparkles;
	public Transform sparkleEffect;
	private GameObject sourceWeapon;

	private KillDelegate killDelegate;

	// Use this for initialization
	void Awake () {
		// Weapons are found by tag among direct children and all start hidden. A child tagged
		// bow-and-arrow replaces the inspector's bowAndArrow value.
		foreach (Transform child in transform) {
			if (child.CompareTag("knife")) {
				knife = child.gameObject;
				knife.SetActive(false);
			} else if (child.CompareTag ("spear")) {
				spear = child.gameObject;
				spear.SetActive (false);
			} else if (child.CompareTag("tomahawk")) {
				tomahawk = child.gameObject;
				tomahawk.SetActive(false);
			} else if (child.CompareTag("bow-and-arrow")) {
				bowAndArrow = child.gameObject;
				bowAndArrow.SetActive(false);
			}
		}
	}

	void Start () {

	}

	void Update () {
		// The three throw branches differ only in the weapon; since only one weapon can be current
		// and animationIsPlaying is set on entry, at most one runs per frame.
		if (!animationIsPlaying && Input.GetAxis ("Fire1") != 0 && IsArmedWithItem ("lance") && destinationWeapon != null) {
			animationIsPlaying = true;
			timeElapsed = 0;
			// The clone is made before Disarm hides the held weapon, so it starts active and at
			// the hand position.
			sourceWeapon = Instantiate (spear, spear.transform.position, spear.transform.rotation);
			killWeapon = "lance";
			Disarm ();
			biasVector = Vector3.Normalize(destinationWeapon.position - sourceWeapon.transform.position);
			// Turning the flight direction 90 degrees around the vertical axis gives the
			// horizontal sideways direction of the arc.
			biasVector = new Vector3(-biasVector.z, 0, biasVector.x);
			sparkles = Instantiate (sparkleEffect, sourceWeapon.transform.position, sourceWeapon.transform.rotation);
			sparkles.parent = sourceWeapon.transform;
		}
		if (!animationIsPlaying && Input.GetAxis ("Fire1") != 0 && IsArmedWithItem ("knife")  && destinationWeapon != null) {
			
			animationIsPlaying = true;
			timeElapsed = 0;
			sourceWeapon = Instantiate (knife, knife.transform.position, knife.transform.rotation);
			killWeapon = "knife";
			Disarm ();
			biasVector = Vector3.Normalize(destinationWeapon.position - sourceWeapon.transform.position);
			biasVector = new Vector3(-biasVector.z, 0, biasVector.x);
			sparkles = Instantiate (sparkleEffect, sourceWeapon.transform.position, sourceWeapon.transform.rotation);
			sparkles.parent = sourceWeapon.transform;
		}
		if (!animationIsPlaying && Input.GetAxis ("Fire1") != 0 && IsArmedWithItem ("tomahawk")  && destinationWeapon != null) {
			print ("Saw fire for tomahawk");
			animationIsPlaying = true;
			timeElapsed = 0;
			sourceWeapon = Instantiate (tomahawk, tomahawk.transform.position, tomahawk.transform.rotation);
			killWeapon = "tomahawk";
			Disarm ();
			biasVector = Vector3.Normalize(destinationWeapon.position - sourceWeapon.transform.position);
			biasVector = new Vector3(-biasVector.z, 0, biasVector.x);
			sparkles = Instantiate (sparkleEffect, sourceWeapon.transform.position, sourceWeapon.transform.rotation);
			sparkles.parent = sourceWeapon.transform;
		}
		if (animationIsPlaying) {
			// Moving by deltaTime over the time left makes the weapon arrive at about duration:
			// with duration 0.5, 0.1 elapsed and a 0.02 frame it covers 0.02 / 0.4 = 5% of the
			// remaining gap. Once time runs out the factor is 1 and it snaps to the target.
			float lerp = timeElapsed < duration ? (Time.deltaTime / (duration - timeElapsed)) : 1f;
			Vector3 destinationWeaponPosition = destinationWeapon.position;
			Quaternion destinationWeaponRotation = destinationWeapon.rotation;
			sourceWeapon.transform.position = Vector3.Lerp (sourceWeapon.transform.position, destinationWeaponPosition, lerp);
			timeElapsed += Time.deltaTime;
			if (yBias > 0) {
				float offsetTime = Mathf.Min (timeElapsed / duration, 1f);
				// The offset grows with t times (1 - t), zero at the start and end and largest at
				// t = 0.5, where it is yBias times 0.25 along the sideways direction.
				sourceWeapon.transform.position = sourceWeapon.transform.position + yBias * offsetTime * (1f - offsetTime) * biasVector;
			}
			sourceWeapon.transform.rotation = Quaternion.Slerp (sourceWeapon.transform.rotation, destinationWeaponRotation, lerp);
			// Arrival means within 0.1 units of the target.
			if (Vector3.Distance (destinationWeaponPosition, sourceWeapon.transform.position) < 0.1f) {
				if (sparkles != null) {
					// Sparkles are detached so they outlive the destroyed weapon clone, then
					// removed after 3 seconds.
					sparkles.parent = null;
					Destroy (sparkles.gameObject, 3);
					sparkles = null;
				}
				killDelegateSucceeded = true;
				if (killDelegate != null) {
					killDelegate ();
				}
				
				Destroy (sourceWeapon);
				sourceWeapon = null;
				killWeapon = null;
				animationIsPlaying = false;
				// The target and callback are kept only when the callback reported failure, which
				// allows another throw at the same target.
				if (killDelegateSucceeded) {
					killDelegate = null;
					destinationWeapon = null;
				}
			}
		}
	}

	/// <summary>
	/// Arming with the weapon already held does nothing; another weapon is hidden first. An item
	/// that is not knife, lance or tomahawk still becomes current but shows no model.
	/// </summary>
	public void ArmWithItem (string item) {
		if (currentWeapon != null) {
			if (currentWeapon.Equals(item)) {
				return;
			} else {
				Disarm ();
			}
		}
		currentWeapon = item;
		if (item.Equals ("knife")) {
			knife.SetActive (true);
		} else if (item.Equals ("lance")) {
			spear.SetActive (true);
		} else if (item.Equals ("tomahawk")) {
			tomahawk.SetActive (true);
		}
	}

	public bool IsArmedWithItem (string item) {
		// Comparing from item means a null currentWeapon returns false; item itself must not be
		// null.
		return item.Equals (currentWeapon);
	}

	public void Disarm () {
		if (currentWeapon == null) {
			Debug.LogWarning ("Called Disarm when not currently armed!");
			return;
		}
		if (currentWeapon.Equals ("knife")) {
			knife.SetActive (false);
		} else if (currentWeapon.Equals ("lance")) {
			spear.SetActive (false);
		} else if (currentWeapon.Equals ("tomahawk")) {
			tomahawk.SetActive(false);
		}
		currentWeapon = null;
	}

	/// <summary>
	/// A null destination clears the target, which keeps Update from starting a throw.
	/// </summary>
	public void SetUpWeaponForKill (KillDelegate theDelegate, GameObject theDestination) {
		killDelegate = theDelegate;
		destinationWeapon = (theDestination != null) ? theDestination.transform : null;
	}
}
