using UnityEngine;

public class DeerGoofingOff : MonoBehaviour {

	public float idleInterval = 5.0f;
	public float grazingInterval = 2.0f;
	public float transitionInterval = 1.0f;
	// The deer animations need to be crossfaded
	public AnimationClip idleAnimation = null;
	public AnimationClip eatingAnimation = null;
	public AnimationClip runningAnimation = null;

	public float shynessRadius = 3.0f;
	public float runningSpeed = 6.0f;

	private Animation theAnimation;
	private enum DeerState
	{
		grazing = 0,
		idle = 1
	};
	private DeerState theDeerState = DeerState.idle;
	float timeFromStart = 0.0f;

	GameObject playerObject;

	// Use this for initialization
	void Start () {
		playerObject = GameObject.FindGameObjectWithTag("Player");	
	}
	
	// Update is called once per frame
	void Update () {
		if (playerObject == null) {
			return;
		}

		timeFromStart += Time.deltaTime;

		float d = Vector3.Distance(transform.position, playerObject.transform.position);
		if (d < shynessRadius) {
			RunAway();
			return;
		}

		if (theDeerState == DeerState.idle &&
			timeFromStart > idleInterval) {
			theDeerState = DeerState.grazing;
			timeFromStart = 0.0f;
			theAnimation.CrossFade(eatingAnimation.name, transitionInterval);
		} else if (theDeerState == DeerState.grazing &&
			timeFromStart > grazingInterval) {
			theDeerState = DeerState.idle;
			timeFromStart = 0.0f;
			theAnimation.CrossFade(idleAnimation.name, transitionInterval);
		}
	}

	// Awake is called before Start
	void Awake ()
	{
		theAnimation = (Animation)GetComponentInChildren(typeof(Animation));
		theAnimation.Play(eatingAnimation.name);
	}

	// Runs straight away from the player, on the ground plane, while the player is too close
	void RunAway() {
		theAnimation.CrossFade(runningAnimation.name, transitionInterval);
		Vector3 away = transform.position - playerObject.transform.position;
		away.y = 0;
		if (away == Vector3.zero) {
			return;
		}
		transform.rotation = Quaternion.LookRotation(away);
		transform.position += away.normalized * runningSpeed * Time.deltaTime;
	}
}
