/*
 * Runs a timed flower-picking animation. PickFlowersWithCount sets the count and a counter
 * callback. Update spawns animated flowers at one source flower into successive child slots.
 * FinalizeFlowerAnimation reveals every renderer under a slot, plays a sound and reports the
 * running count. Finished stores the picked total through the game state once picks and reveals
 * both reach the count.
 */
using UnityEngine;

public class PickFlowers : MonoBehaviour
{
	public delegate void SetCounter(int i); 

	public GameObject sourceFlower; 
	public GameObject animatedFlowerPrefab;
	public float duration = 5.0f;
	public float yBias = 0.0f;
	public Transform sparkleEffect;
	
	private Vector3 destinationLocation;
	private Quaternion destinationQuat;
	private int flowerIndex = 0;
	private Transform animatedFlower; 
	private int numberOfFlowers = 0;
	private int flowersPicked = 0;
	private float timeElapsed = 0.0f;
	private float speedup = 1.0f;
	private SetCounter setCounter;
	private int dingCount = 0;
	
	// Use this for initialization
	void Start ()
	{
		MakeFlowersInvisible();
	}

	/// <summary>
	/// flowerIndex and the callback are not reset, so the next run continues from the next slot.
	/// </summary>
	public void ResetPickFlowers()
	{
		MakeFlowersInvisible();
		numberOfFlowers = 0;
		flowersPicked = 0;
		timeElapsed = 0.0f;
		speedup = 1.0f;
		dingCount = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Time will be used to trigger next flower sequence
		if (numberOfFlowers > 0 
		    && flowersPicked < numberOfFlowers)
		{
			timeElapsed += Time.deltaTime;
			// The first flower spawns immediately. With duration 5 the waits are 5 s before the
			// second to fifth, 2.5 s before the sixth to tenth, and 1.25 s after.
			if (timeElapsed >= duration / speedup || flowersPicked == 0) {
				PickAFlower();
				timeElapsed = 0.0f;
				flowersPicked += 1;
				if (flowersPicked == 5) {
					speedup = 2.0f * speedup;
				}
				else if (flowersPicked == 10) {
					speedup = 2.0f * speedup;
				}
			}
		}
	}
	
	void PickAFlower()
	{
		if (sourceFlower != null)
		{
			animatedFlower = Instantiate(animatedFlowerPrefab.transform, sourceFlower.transform.position, sourceFlower.transform.rotation); 
			animatedFlower.GetComponent<AnimateFlowerMotion>().ResetAnimation(this.transform, flowerIndex);
			flowerIndex += 1;
			
			// Wrapping means more flowers than child slots reuse slots starting from the first.
			if (flowerIndex >= this.transform.childCount)
			{
				flowerIndex = 0;
			}
		}
	}
	
	public void FinalizeFlowerAnimation(int argFlowerIndex)
	{
		// Each slot is a group: every direct child of it is shown, matching how
		// MakeFlowersInvisible hides grandchildren.
		foreach (Transform child in this.transform.GetChild(argFlowerIndex)) {
			child.GetComponent<Renderer>().enabled = true;
		}
		this.GetComponent<AudioSource>().Play();
		if (setCounter != null) {
			setCounter(++dingCount);
		}
	}
	
	public void MakeFlowersInvisible()
	{
		foreach (Transform child in transform)
		{
			foreach (Transform grandchild in child) {
				// Every grandchild needs a Renderer, since GetComponent's result is used directly.
				grandchild.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Pick flowers with count.
	/// </summary>
	/// <param name="flowerCount">Flower count.</param>
	/// <param name="f">Callback function that receives the sound count.</param>
	public void PickFlowersWithCount(int flowerCount, SetCounter f) {
		numberOfFlowers = flowerCount;
		setCounter = f;
	}

	public bool Finished()
	{
		// Requiring numberOfFlowers > 0 keeps an unstarted or reset picker from counting as
		// finished.
		bool finished = numberOfFlowers > 0 && flowersPicked >= numberOfFlowers && dingCount >= numberOfFlowers;
		if (finished) {
			GameState.TheState().SetNumberOfHerbsPicked(flowersPicked);
		}
		return finished;
	}
}
