/*
 * Drives the level-zero player. It keeps a static reference to the latest instance, arms the bow,
 * and each frame points any assigned arrow at the nearest deer target inside a cone ahead.
 * Collisions show a message whose callback sends the player back to the start marker and invokes
 * the static restart handler so subscribers can reset.
 */
using UnityEngine;

public class LevelZeroPlayer : MonoBehaviour
{
	public delegate void LevelZeroRestartHandler();
	/// <summary>
	/// Multicast delegate; StartOver invokes every subscriber, and nothing here unsubscribes them.
	/// </summary>
	public static LevelZeroRestartHandler restartHandler;

	public float targetAngle = 10f;

	public Arrow arrow;
	
	private WeaponHandler weaponHandler;
	
	private Transform bowAndArrow;
	/// <summary>
	/// Overwritten by each Awake, so ThePlayer returns the most recently awakened instance, or null
	/// before any.
	/// </summary>
	private static LevelZeroPlayer singleton;
	
	private Transform levelZeroStart;
	
	void Awake()
	{
		LevelZeroPlayer.singleton = this;

		weaponHandler = GetComponent<WeaponHandler>();
		
		bowAndArrow = GetComponent<Collider>().transform.Find("Bow and Arrow");
		
		levelZeroStart = GameObject.Find("Level Zero Arena/Level Zero Start").transform;
	}

	void Start()
	{
		weaponHandler.ArmWithItem("bow-and-arrow");
		
		bowAndArrow.gameObject.SetActive(true);
		
		transform.root.gameObject.GetComponentInChildren<AudioListener>().enabled = true;	
	}
	
	void Update()
	{	
		if (arrow != null)
		{
			arrow.target = FindNearestTarget();
		}
	}
	
	GameObject FindNearestTarget()
	{
		GameObject nearest = null;
		float dist = 0f;
		
		// Holds the cosine of targetAngle, not an angle in radians: for 10 degrees it is about
		// 0.985, and a target qualifies when the dot of its unit direction with the heading is at
		// least that, meaning within 10 degrees of forward.
		float targetAngleRads = Mathf.Cos(Mathf.PI * targetAngle / 180f);
		Vector3 headingVec = transform.forward;
		
		foreach (GameObject target in DeerLevelZero.targets)
		{
			Vector3 targetVec = target.transform.position - transform.position;
			float targetTheta = Vector3.Dot(targetVec.normalized, headingVec);
			
			if (targetTheta >= targetAngleRads)
			{
				// The first target in the cone sets dist; later ones replace it only when strictly
				// closer, so ties keep the earlier one. If no target is in the cone, the result is
				// null.
				if (nearest == null)
				{
					nearest = target;
					dist = targetVec.magnitude;
				}
				else
				{
					if (targetVec.magnitude < dist)
					{
						nearest = target;
						dist = targetVec.magnitude;
					}
				}
			}

		}
		
		return nearest;
	}
	
	public void CollidedWith(string other) {
		GameHUD.ShowMessage("You collided with " + other + ". Go back and start again.", () => { StartOver(); });			
	}
	
	public static LevelZeroPlayer ThePlayer()
	{
		return singleton;
	}
	
	public void StartOver(bool showDeadScreen = true)
	{
		if (showDeadScreen) GameHUD.ShowDeadScreen();
		GoBack();
		
		// Notify deers to reset back to starting position
		if (LevelZeroPlayer.restartHandler != null)
			LevelZeroPlayer.restartHandler();
		
		return;
	}

	void GoBack()
    {
		this.transform.position = levelZeroStart.position;
		this.transform.rotation = levelZeroStart.rotation;
  	}

  	void OnTriggerEnter(Collider other)
	{
		LevelZeroCollisionObject collisionobject = other.GetComponent<LevelZeroCollisionObject>();
		if(collisionobject != null) {
			Debug.Log("Lev 0 player trigger entered: " + other.gameObject.name);
			// Re-reads the component from the trigger's parent, so a collision is reported only
			// when both the trigger and its parent carry LevelZeroCollisionObject, and the
			// parent's objectName is shown.
			collisionobject = other.transform.parent.GetComponent<LevelZeroCollisionObject>();
			if  (collisionobject != null) { 	
				CollidedWith(collisionobject.objectName); 		
			}
		}
		
	}
	
	/// <summary>
	/// Shows the initial text for Level Zero, this is called by LevelZero.
	/// </summary>
	public void ShowInitialText()
	{
		GameHUD.ShowMessages(
			"Move toward the exits at the other side of the valley.",
			"Use the arrow keys to move. Use the X key to shoot arrows.",
			"Avoid obstacles and animals. If you collide with anything, you will lose a life and start over."
		);
	}
	
	/// <summary>
	/// Begins Level Zero.
	/// </summary>
	public void BeginLevelZero()
	{
		AudioSource audio = GetComponent<AudioSource>();
		// The audio is enabled only when an AudioSource exists on this object.
		if (audio != null) audio.enabled = true;	
		
		ShowInitialText();
	}

	public void MotorControlEnable(bool enable = true)
	{
		GetComponent<CharacterMotorModifier>().MotorControlEnable(enable);
	}
}
