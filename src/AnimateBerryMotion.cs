/*
 * Flies a picked berry from where it lay into its slot in the basket. ResetAnimation reads
 * duration, yBias and the sparkle prefab from the basket's PickBerries, takes the basket child at
 * berryIndex as the target and attaches a sparkle effect. Update then eases the berry toward that
 * child each frame. When the duration runs out, it leaves the sparkles to be destroyed three
 * seconds later, tells PickBerries to finalize that index and destroys itself.
 */
using UnityEngine;

// This script animates the current berry object as it moves from the ground
// to the player's basket

public class AnimateBerryMotion : MonoBehaviour
{
	private Transform destinationBerry;       // this berry object's destination
    private Transform basket;                 // the basket that will receive this object
    private float yBias;					// makes berry rise up before settling in basket;                 
    private Transform sparkleEffect;			// this is the particle component's prefab and the only 
    												// puzzle piece missing from this class is the importer
	private float duration = 5.0f;           // this makes the berry animation simultaneous with the squirel animation
	private float timeElapsed;
	private bool animationIsPlaying;

	private Vector3 destinationLocation;
	private Quaternion destinationQuat;

	private Transform sparkles;				// the new sparkly particle object
	private int berryIndex;						// the index into the basket's children array
										
	// we Lerp the berry into its basket slot
	void Update () 
	{
		if (animationIsPlaying)
		{		
			// Lerping by frame time over remaining time lands the berry on target just as the
			// duration ends. For example, with a 5 s duration, 4 s elapsed and a 0.5 s frame, t is
			// 0.5, so half the remaining gap closes.
			float t = Time.deltaTime / (duration - timeElapsed);
		    // The target slot is read again every frame so the berry follows the basket if it
		    // moves.
		    destinationLocation = destinationBerry.position;
		    destinationQuat = destinationBerry.rotation;     
		    
		    // move the current berry into the player's basket
		    transform.position = Vector3.Lerp(transform.position, destinationLocation, t);
			if (yBias > 0)
			{
				// The added lift is zero at the start and end and peaks at yBias/4 halfway, which
				// gives the rise before settling.
				float tParabola = timeElapsed / duration;
				transform.position = transform.position + new Vector3 (0.0f, yBias * tParabola * (1.0f - tParabola), 0.0f);
			}
			transform.rotation = Quaternion.Slerp(transform.rotation, destinationQuat, t);

			timeElapsed += Time.deltaTime;
			if (timeElapsed >= duration)
			{			
				if (sparkles != null)
				{
					Destroy (sparkles.gameObject, 3.0f);  // sparkling berry
        			sparkles = null;
				}
				basket.GetComponent<PickBerries>().FinalizeBerryAnimation (berryIndex);  // the game stuff
				Destroy (gameObject);		// the flying prefab
			}
		}
	}

	// this is called from the squirrel animation class when it's time for the berry animation to start
	public void ResetAnimation(Transform argBasket, int argBerryIndex)
	{
        berryIndex = argBerryIndex;
		basket = argBasket;
		PickBerries pickBerries = basket.GetComponent<PickBerries>();
		duration = pickBerries.duration;
		yBias = pickBerries.yBias;
		sparkleEffect = pickBerries.sparkleEffect;
		// Update relies on this child being set, since only a non-null slot starts the animation.
		destinationBerry = basket.GetChild (berryIndex);
		if (destinationBerry != null)
		{
			timeElapsed = 0.0f;
			animationIsPlaying = true;
			sparkles = Instantiate (sparkleEffect, transform.position, transform.rotation);
			sparkles.parent = transform;
		}
	}
}
