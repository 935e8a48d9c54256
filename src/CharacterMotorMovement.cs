/*
 * Holds the movement settings and the current velocity of a character motor in a plain
 * serializable class, beside the sliding and jumping settings.
 */
using UnityEngine;

[System.Serializable]
public class CharacterMotorMovement
{
	// The speed the character walks at when the input direction has full length
	[Tooltip("How fast does the character move?")]
	public float maxForwardSpeed = 6.0f;

	// The speed the character runs at while a shift key is held
	public float maxRunSpeed = 10.0f;

	// Downward acceleration while the character is in the air
	[Tooltip("How fast does the character fall?")]
	public float gravity = 20.0f;

	// The character never falls faster than this
	public float maxFallSpeed = 20.0f;

	// The velocity the motor moved the character with on the last frame
	[System.NonSerialized]
	public Vector3 velocity;

	// The velocity of the ground the character stands on; the ground here never moves
	[System.NonSerialized]
	public Vector3 frameVelocity = Vector3.zero;
}
