/*
 * Moves the character with its CharacterController each frame. A controller script sets
 * inputMoveDirection and inputJump; while canControl is set the character walks along that
 * direction, runs while a shift key is held, and jumps from the ground, and it always falls under
 * gravity. movement.velocity keeps the velocity of the last frame.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	// Does this script currently respond to input?
	public bool canControl = true;

	// The direction and strength of the wanted movement, set by a controller script
	[System.NonSerialized]
	public Vector3 inputMoveDirection = Vector3.zero;

	// Is the jump button held?
	[System.NonSerialized]
	public bool inputJump = false;

	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterMotorJumping jumping = new CharacterMotorJumping();
	public CharacterMotorSliding sliding = new CharacterMotorSliding();

	private CharacterController controller;

	void Awake ()
	{
		controller = GetComponent<CharacterController>();
	}

	void Update ()
	{
		Vector3 velocity = movement.velocity;
		bool running = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		Vector3 walk = canControl ? inputMoveDirection * (running ? movement.maxRunSpeed : movement.maxForwardSpeed) : Vector3.zero;
		velocity = new Vector3(walk.x, velocity.y, walk.z);

		if (controller.isGrounded)
		{
			velocity.y = 0;
			if (canControl && inputJump)
			{
				// Rising at this speed, gravity stops the character at the jump's height
				velocity.y = Mathf.Sqrt(2 * movement.gravity * (jumping.baseHeight + jumping.extraHeight));
			}
		}
		velocity.y = Mathf.Max(velocity.y - movement.gravity * Time.deltaTime, -movement.maxFallSpeed);

		controller.Move((velocity + movement.frameVelocity) * Time.deltaTime);
		movement.velocity = velocity;
	}
}
