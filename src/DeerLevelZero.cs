using System.Collections.Generic;
using UnityEngine;

public class DeerLevelZero : MonoBehaviour
{
	bool animationOn = false;
	// This is a parameter in the range 0.0 to 1.0 that 
	// indicates how far along the deer is on its path.
	float parametricPathPosition = 0.0f;
	// Changes speed at which the deer trots along its path
	public float trotSpeed;

	// The optional spline that provides a deer path to follow
	public Spline deerPath = null;

	public AudioClip impactSound;

	private bool deerAlive = false;

	Renderer renderer;
	Collider collider;

	public static List<GameObject> targets = new List<GameObject>();
	LevelZeroPlayer.LevelZeroRestartHandler restart;

	void Awake ()
	{
		targets.Add (this.gameObject);
	}

	// A deer of an unloaded scene is no target and is not restarted
	void OnDestroy ()
	{
		targets.Remove (this.gameObject);
		LevelZeroPlayer.restartHandler -= restart;
	}

	// Use this for initialization
	void Start () {
		renderer = GetComponentInChildren<SkinnedMeshRenderer> ();
		collider = GetComponent<BoxCollider> ();
		EnableDeer (true);
		restart = () => {
			EnableDeer (true);
		};
		LevelZeroPlayer.restartHandler += restart;
	}
	
	// Update is called once per frame
	void Update () {
		if (animationOn && deerPath != null) {
			float p = parametricPathPosition + trotSpeed * Time.deltaTime;
			if (p > 1.0f) {
				p = 0.0f;
			}
			transform.position = deerPath.GetPositionOnSpline(p);
			// Get direction and then orient deer along path
			Vector3 dir = deerPath.GetTangentToSpline(p);
			transform.forward = dir;
			parametricPathPosition = p;
		}

	}

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag ("arrow")) {
			Debug.Log ("Deer trigger entered: " + other.name);
			other.gameObject.SendMessage ("EnteredDeer", impactSound);
			KillDeer ();
		} else if (other.CompareTag ("level0player")) {
			Debug.Log ("Deer trigger entered: " + other.name);
			LevelZeroPlayer player = other.GetComponent<LevelZeroPlayer> ();
			if (player != null) {
				player.CollidedWith ("a deer");
			}
		}
	}

	void OnCollisionEnter(Collision collision) {
		Debug.Log ("Collision entered: " + collision.gameObject.name);
		if (collision.gameObject.CompareTag ("arrow") && deerAlive) {
			// Collided with an arrow
			// Play sound: The deer is hit
			collision.gameObject.SendMessage ("EnteredDeer", impactSound);
			KillDeer();
			Destroy (collision.gameObject, 0.5f);
		}
	}

	void KillDeer() {
		EnableDeer (false);
	}

	void EnableDeer(bool enabled = true) {
		if (renderer != null) {
			renderer.enabled = enabled;
		}
		if (collider != null) {
			collider.enabled = enabled;
		}
		animationOn = enabled;
		deerAlive = enabled;
		if (enabled) {
			GetComponent<Animation>().Play ("Trot");
		} else {
			GetComponent<Animation>().Stop ();
		}
	}
}
