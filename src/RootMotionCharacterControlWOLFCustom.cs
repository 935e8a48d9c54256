/*
 * Drives an animated character from keys and the animControl field, moving it by root motion
 * instead of directly. Start tells the RootMotionComputer to leave movement to this script and
 * sets up the animation layers. Update turns the character and blends walk, trot and one-shot
 * animations. LateUpdate then reads the forward root motion those animations produced and passes
 * it to the CharacterController.
 */
using UnityEngine;

[AddComponentMenu ("Mixamo/Demo/Root Motion Character")]
public class RootMotionCharacterControlWOLFCustom: MonoBehaviour {
	public RootMotionComputer computer;
	public CharacterController character;

	/// <summary>
	/// Degrees per second; at 90 and 60 frames per second a held key turns the character 1.5
	/// degrees per frame.
	/// </summary>
	public float turningSpeed = 90f;
    public int animControl;

	void  Start ()
	{
		// Get the components we need to control.
		if(computer == null) {
			computer = GetComponent(typeof(RootMotionComputer)) as RootMotionComputer;
		}
		if(character == null) {
			character = GetComponent(typeof(CharacterController)) as CharacterController;
		}
		
		// Disable root motion application, because the CharacterController will
		// take care of actually moving the GameObject.
		computer.applyMotion = false;
		
		// Inform the RootMotionComputer that it will be controlling the GameObject's
		// rotation and position.
		computer.isManagedExternally = true;
		
		// Instruct the RootMotionComputer that it should only compute the Z-axis
		// translation of the GameObject's position. As an optimization, this causes
		// it to ignore all other dimensions.
		computer.computationMode = RootMotionComputationMode.ZTranslation;

		// Ask the RootMotionComputer to initialize itself.
		computer.Initialize ();

		// Set up animations.
		
		GetComponent<Animation>()["idle"].layer = 0;
		// Idle sits on layer 0 beneath the walk and trot cycles on layer 1, and the one-shot
		// actions on layer 3 override both while they play.
		GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
		
		GetComponent<Animation>()["walk"].layer = 1;
		GetComponent<Animation>()["walk"].wrapMode = WrapMode.Loop;
		
		GetComponent<Animation>()["trot"].layer = 1;
		GetComponent<Animation>()["trot"].wrapMode = WrapMode.Loop;
		
		GetComponent<Animation>()["barking"].layer = 3;
		GetComponent<Animation>()["barking"].wrapMode = WrapMode.Once;
		
		GetComponent<Animation>()["eating"].layer = 3;
		GetComponent<Animation>()["eating"].wrapMode = WrapMode.Once;
		
		GetComponent<Animation>()["howl"].layer = 3;
		GetComponent<Animation>()["howl"].wrapMode = WrapMode.Once;
		
		GetComponent<Animation>()["sitidle"].layer = 3;
		GetComponent<Animation>()["sitidle"].wrapMode = WrapMode.Loop;
		
		GetComponent<Animation>()["sniff"].layer = 3;
		GetComponent<Animation>()["sniff"].wrapMode = WrapMode.Once;
		
		GetComponent<Animation>().Play("idle");
	}
	
	void  Update ()
	{
		// local variable to check if moving
		var isMoving = 0.0f;
		// local variable to check if running
		var isRunning = 0.0f;

		// Turn the character left and right in reponse to keyboard input.
		if (Input.GetKey (KeyCode.A))
		{
			// Rotating about Vector3.down is a negative yaw, so A turns left and D right; root
			// motion supplies only the Z translation, so these rotations are the only turning.
			transform.Rotate (Vector3.down, turningSpeed * Time.deltaTime);
		}
		if (Input.GetKey (KeyCode.D))
		{
			transform.Rotate (Vector3.up, turningSpeed * Time.deltaTime);
		}

		if (Input.GetKeyDown(KeyCode.W) || animControl == 1)
		{
			if (GetComponent<Animation>()["walk"].weight == 0 || GetComponent<Animation>()["trot"].weight == 0)
			{
				GetComponent<Animation>()["walk"].normalizedTime = 0.0f;
				GetComponent<Animation>()["trot"].normalizedTime = 0.0f;
			}
		}

		if (Input.GetKeyDown(KeyCode.W) || animControl == 1)	// animControl: 0-sound controlled, 1-keyboard controlled
		{
			// While animControl is 1 this is set every frame; from the keyboard alone it is set
			// only on the frame W goes down.
			isMoving = 1;
		}

	    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
	    {
	    	isRunning = 1;
	    }
	    
		// With movement and Shift, trot gets weight 1 and walk 0; with movement alone, walk gets
		// 1; standing gives both 0 so idle shows. Each weight fades over 0.5 seconds, and
		// SyncLayer keeps walk and trot in step.
		GetComponent<Animation>().Blend("trot", isMoving * isRunning, 0.5f);
		GetComponent<Animation>().Blend("walk", isMoving * (1 - isRunning), 0.5f);
		GetComponent<Animation>().SyncLayer(1);
		
	    // Handle extra animation
	    if (Input.GetKeyDown(KeyCode.Alpha1))
	    {
	    	GetComponent<Animation>().CrossFade("barking", 0.2f);
	    }
	    if (Input.GetKeyDown(KeyCode.Alpha2))
	    {
	    	GetComponent<Animation>().CrossFade("eating", 0.2f);
	    }
	    if (Input.GetKeyDown(KeyCode.Alpha3))
	    {
	    	GetComponent<Animation>().CrossFade("howl", 0.2f);
	    }
	    if (Input.GetKeyDown(KeyCode.Alpha4) || animControl == 0)
	    {
	    	// With animControl 0 this cross-fade is requested every frame, so the looping sit pose
	    	// stays in place.
	    	GetComponent<Animation>().CrossFade("sitidle", 0.2f);
	    }
	    if (Input.GetKeyDown(KeyCode.Alpha5))
	    {
	    	GetComponent<Animation>().CrossFade("sniff", 0.2f);
	    }
	}
	
	void  LateUpdate ()
	{
		// Ask the RootMotionComputer to compute root motion parameters for use later
		// in this method.
		computer.ComputeRootMotion ();
		
		// Transform the root motion deltaTranslation and deltaRotation from character-
		// local space to world space, and ask the CharacterController to move the 
		// GameObject accordingly.
		character.SimpleMove (transform.TransformDirection (computer.deltaPosition) / Time.deltaTime);		
	}
}
