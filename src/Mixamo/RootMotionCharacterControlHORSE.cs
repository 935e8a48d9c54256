/*
 * Controls a horse from the keyboard. A and D turn it, W walks, W with Shift gallops, and keys 1
 * to 5 play one-off actions. The clips are split across layers: idle is on layer 0, walk and
 * gallop share layer 1, and the actions are on layer 3, so an action plays over the movement
 * clips. Movement comes from root motion. In LateUpdate, after animation is sampled, the script
 * asks the computer for the frame's XZ offset and moves the CharacterController by it. When
 * respondToInput is false, Update ignores input, but LateUpdate still applies whatever motion the
 * current clips produce.
 */
using UnityEngine;

namespace Mixamo
{
[AddComponentMenu("Mixamo/Demo/Root Motion Character")]
public class RootMotionCharacterControlHORSE: MonoBehaviour
{
    public float turningSpeed = 90;
    public RootMotionComputer computer;
    public CharacterController character;

    public bool respondToInput;

	void Start ()
	{
		if(computer == null)
			computer = GetComponent(typeof(RootMotionComputer)) as RootMotionComputer;
		if(character == null)
			character = GetComponent(typeof(CharacterController)) as CharacterController;
			
		// The computer does not move the object itself. This script calls ComputeRootMotion in
		// LateUpdate and applies the result.
		computer.applyMotion = false;
		computer.isManagedExternally = true;
		computer.computationMode = RootMotionComputationMode.XZTranslation;
		computer.Initialize();
		
		// Walk and gallop sit on one layer so their weights can blend against each other. Actions
		// on layer 3 override them, and idle on layer 0 shows through when both weights are zero.
		GetComponent<Animation>()["idle"].layer = 0;
		GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()["walk"].layer = 1;
		GetComponent<Animation>()["walk"].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()["gallop"].layer = 1;
		GetComponent<Animation>()["gallop"].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()["grazing"].layer = 3;
		GetComponent<Animation>()["grazing"].wrapMode = WrapMode.Once;
		GetComponent<Animation>()["kick"].layer = 3;
		GetComponent<Animation>()["kick"].wrapMode = WrapMode.Once;
		GetComponent<Animation>()["rearing"].layer = 3;
		GetComponent<Animation>()["rearing"].wrapMode = WrapMode.Once;
		GetComponent<Animation>()["jump"].layer = 3;
		GetComponent<Animation>()["jump"].wrapMode = WrapMode.Once;
		GetComponent<Animation>()["bucking"].layer = 3;
		GetComponent<Animation>()["bucking"].wrapMode = WrapMode.Once;

		GetComponent<Animation>().Play("idle");
	}
	
	void Update ()
	{
		float forward = 0;
		float run = 0;

        if (respondToInput == false)
            return;

        if (Input.GetKey(KeyCode.A))
        {
            transform.Rotate(
              Vector3.down, turningSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.D))
        {
            transform.Rotate(
              Vector3.up, turningSpeed * Time.deltaTime);
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            // On a fresh W press, if either clip has zero weight, both restart from time 0 so
            // their cycles begin aligned.
            if (GetComponent<Animation>()["walk"].weight == 0
              || GetComponent<Animation>()["gallop"].weight == 0)
            {
                GetComponent<Animation>()["walk"].normalizedTime = 0;
                GetComponent<Animation>()["gallop"].normalizedTime = 0;
            }
        }
        if (Input.GetKey(KeyCode.W))
        {
            forward = 1;
        }
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            run = 1;
        }
        // W with Shift gives gallop weight 1 and walk weight 0. W alone gives the reverse. Without
        // W both fade to 0 over 0.5 s, leaving idle. SyncLayer keeps walk and gallop at the same
        // normalized time so that switching between them does not jump.
        GetComponent<Animation>().Blend("gallop", forward * run, 0.5f);
        GetComponent<Animation>().Blend("walk", forward * (1 - run), 0.5f);
        GetComponent<Animation>().SyncLayer(1);

        // Each action uses WrapMode.Once, so it plays a single time over the layer 1 movement
        // clips after a 0.2 s fade.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            GetComponent<Animation>().CrossFade("grazing", 0.2f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            GetComponent<Animation>().CrossFade("kick", 0.2f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            GetComponent<Animation>().CrossFade("rearing", 0.2f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            GetComponent<Animation>().CrossFade("jump", 0.2f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            GetComponent<Animation>().CrossFade("bucking", 0.2f);
        }
	}
	
	void LateUpdate ()
	{
		computer.ComputeRootMotion();
		// The delta is treated as local space and turned into a world velocity for SimpleMove. For
		// example, 0.02 forward in a 0.016 s frame gives 1.25 units per second.
		character.SimpleMove(transform.TransformDirection(computer.deltaPosition) / Time.deltaTime);
	}
}
}
