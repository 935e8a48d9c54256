/*
 * Carries a picked flower from the ground into its slot in the basket. ResetAnimation copies
 * duration, yBias and the sparkle prefab from the basket's PickFlowers, takes the basket child at
 * flowerIndex as the target and parents a sparkle effect to the flower. Each Update eases it
 * toward that slot. Once the duration has passed, the sparkles get three more seconds, PickFlowers
 * finalizes the index and the flying flower is destroyed.
 */
using UnityEngine;

// This script animates the current flower object as it moves from the ground
// to the player's basket

public class AnimateFlowerMotion : MonoBehaviour
{
	private Transform destinationFlower;       // this flower object's destination
    private Transform basket;                 // the basket that will receive this object
    private float yBias;					// makes flower rise up before settling in basket;                 
    private Transform sparkleEffect;			// this is the particle component's prefab and the only 
    												// puzzle piece missing from this class is the importer
	private float duration = 5.0f;           // this makes the flower animation simultaneous with the squirel animation
	private float timeElapsed;
	private bool animationIsPlaying;

	private Vector3 destinationLocation;
	private Quaternion destinationQuat;

	private Transform sparkles;				// the new sparkly particle object
	private int flowerIndex;						// the index into the basket's children array
										
	// we Lerp the flower into its basket slot
	void Update () 
	{
		if (animationIsPlaying)
		{		
			// Dividing frame time by the time still left makes the lerp finish exactly at the end.
			// With duration 5, elapsed 4.5 and a 0.25 s frame, t is 0.5.
			float t = Time.deltaTime / (duration - timeElapsed);
		    // The slot's position and rotation are read again each frame, so a moving basket is
		    // still tracked.
		    destinationLocation = destinationFlower.position;
		    destinationQuat = destinationFlower.rotation;     
		    
		    // move the current flower into the player's basket
		    transform.position = Vector3.Lerp(transform.position, destinationLocation, t);
			if (yBias > 0)
			{
				// The fraction of time elapsed gives a lift of yBias·p·(1−p), which is zero at
				// both ends and largest at the midpoint.
				float tParabola = timeElapsed / duration;
				transform.position = transform.position + new Vector3 (0.0f, yBias * tParabola * (1.0f - tParabola), 0.0f);
			}
			transform.rotation = Quaternion.Slerp(transform.rotation, destinationQuat, t);

			timeElapsed += Time.deltaTime;
			if (timeElapsed >= duration)
			{			
				if (sparkles != null)
				{
					Destroy (sparkles.gameObject, 3.0f);  // sparkling flower
        			sparkles = null;
				}
				basket.GetComponent<PickFlowers>().FinalizeFlowerAnimation (flowerIndex);  // the game stuff
				Destroy (gameObject);		// the flying prefab
			}
		}
	}

	// this is called from the squirrel animation class when it's time for the flower animation to start
	public void ResetAnimation(Transform argBasket, int argFlowerIndex)
	{
        flowerIndex = argFlowerIndex;
		basket = argBasket;
		PickFlowers pickFlowers = basket.GetComponent<PickFlowers>();
		duration = pickFlowers.duration;
		yBias = pickFlowers.yBias;
		sparkleEffect = pickFlowers.sparkleEffect;
		// Animation only starts when this slot exists, and Update depends on it being non-null.
		destinationFlower = basket.GetChild (flowerIndex);
		if (destinationFlower != null)
		{
			timeElapsed = 0.0f;
			animationIsPlaying = true;
			sparkles = Instantiate (sparkleEffect, transform.position, transform.rotation);
			sparkles.parent = transform;
		}
	}
}
