/*
 * Flies a knife toward the destinationKnife transform when Fire1 is pressed while the
 * WeaponHandler on the parent is armed with the knife. Each frame moves and turns it part of the
 * remaining way and adds a sideways arc. Within 0.1 of the target it leaves the sparkles to fade,
 * kills the wolf through KillWolfWithKnife, destroys the knife and disarms the handler.
 */
using UnityEngine;

//************************************************************************************
//	ThrowKnifeAtWolf script is attached to a 3D model to give the effect of a knife being thrown
//	ThrowKnifeAtWolf is attached to a copy of the Wolf knife with its 
//	collider removed; it handles the collision and script matters so that it seems to leave the
//	weapon handler's hand, sail toward its target and disappear when it collides with its target.
//************************************************************************************

public class ThrowKnifeAtWolf : MonoBehaviour
{
	public GameObject wolf;	// will be set by the weapon handler
	public Transform destinationKnife;
	public float duration = 0.5f;	// seconds over which the animation will play
	private bool animationIsPlaying;
	private float timeElapsed;
	public float yBias;	// sideways distance in meters of the knife's arc
	private Vector3 biasVector;	// horizontal axis of parabola defining the flight of the knife
	private Transform sparkles;	// sparkle effect when wolf is hit
	public Transform sparkleEffect;	// Handle for prefab achieved by dragging progect asset into Hierarchy while Knife game object selected 
	
	private WeaponHandler weaponHandler;
		
	// Use this for initialization
	void Start ()
	{
		weaponHandler = transform.parent.gameObject.GetComponent<WeaponHandler> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!animationIsPlaying && Input.GetAxis("Fire1") != 0 && weaponHandler.IsArmedWithItem ("knife"))
		{
			// Being rendered and player clicked
			animationIsPlaying = true;	// will cause animation effect in next frame or Update() call.
			biasVector = Vector3.Normalize (destinationKnife.position - transform.position);
			// This is the horizontal perpendicular to the flight direction: (x, z) becomes (-z,
			// x), so a throw along +z bends toward -x.
			biasVector = new Vector3 (-biasVector.z, 0, biasVector.x);	// rotated by 90 degree around a vertically-oriented axis
			// now instantiate the sparkle effect.
			sparkles = Instantiate (sparkleEffect, transform.position, transform.rotation); 
			// Parented to the knife so the sparkles travel with it.
			sparkles.parent = transform;
			
		}
	 		
		if (animationIsPlaying)
		{
			// Covers the remaining distance in the remaining time. With duration 0.5, 0.2 seconds
			// elapsed and a 0.02-second frame, progress is 0.02 / 0.3, about 0.067 of the gap.
			float progress = timeElapsed < duration ? Time.deltaTime / (duration - timeElapsed) : 1f;
			Vector3 destination = destinationKnife.position;
			Quaternion destRot = destinationKnife.rotation;
			transform.position = Vector3.Lerp (transform.position, destination, progress);
			timeElapsed += Time.deltaTime;
			if (yBias > 0)
			{
				float t = Mathf.Min (timeElapsed / duration, 1f);
				// t * (1 - t) is 0 at both ends and peaks at 0.25 halfway, so a yBias of 2 adds up
				// to 0.5 meters on a frame near the middle of the flight.
				transform.position = transform.position + (yBias * t * (1 - t) * biasVector);	// sideways offset is proportional to t * (1 - t)
			}
			
			// Transformations using quaternions are a bit trickier
			transform.rotation = Quaternion.Slerp (transform.rotation, destRot, progress);

			// did we hit the target?
			if (Vector3.Distance (destination, transform.position) < 0.1f)
			{
				if (sparkles != null)
				{
					sparkles.parent = null;	// left behind, so destroying the knife does not take them along
					Destroy (sparkles.gameObject, 3.0f);	// 3 seconds seems reasonable for sparkles to go away
					sparkles = null;
				}
				wolf.GetComponent<KillWolfWithKnife>().KillWolf ();
				Destroy (this.gameObject);
				weaponHandler.Disarm ();
			}
		}
	}
}
