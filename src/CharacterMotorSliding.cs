/*
 * Holds the sliding settings for a character motor in a plain serializable class. Unity shows
 * these settings as a nested group in the inspector, and the class has no behavior of its own.
 */
using UnityEngine;

[System.Serializable]
public class CharacterMotorSliding 
{
	// Turn sliding down slopes steeper than "MaxSlopeSlide" on or off?
	[Tooltip("Does the character slide on too steep surfaces?")]
	public bool enabled = true;
	
	// Speed of sliding (when it reaches terminal velocity)
	[Tooltip("How fast does the character slide on steep surfaces?")]
	public float slidingSpeed = 15;

	// How much can he control the sliding direction?
	// If the value is 0.5 the player can slide sideways with half the speed of the downwards sliding speed.
	[Tooltip("How much can the player control the sliding direction? If the value is 0.5 the player can slide sideways with half the speed of the downwards sliding speed.")]
	[Range(0,1)]
	public float sidewaysControl = 1.0f;
	
	// How much can he influence the sliding speed?
	// If the value is 0.5 the player can speed the sliding up to 150% or slow it down to 50%.
	[Tooltip("How much can the player influence the sliding speed? If the value is 0.5 the player can speed the sliding up to 150% or slow it down to 50%.")]
	[Range(0, 1)]
	public float speedControl = 0.4f;
}
