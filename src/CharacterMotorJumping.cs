/*
 * Holds the jumping settings of a character motor in a plain serializable class, beside the
 * movement and sliding settings.
 */
using UnityEngine;

[System.Serializable]
public class CharacterMotorJumping
{
	// How high the character jumps when the jump button is pressed
	[Tooltip("How high does the character jump?")]
	public float baseHeight = 1.0f;

	// How much higher the character jumps while the jump button is held at take-off
	[Tooltip("How much higher does the character jump when holding the jump button?")]
	public float extraHeight = 2.0f;
}
