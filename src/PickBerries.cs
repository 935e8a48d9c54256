/*
 * Runs a timed berry-picking animation. PickBerriesWithCount sets how many berries to pick and a
 * counter callback. Update then spawns animated berries at tagged source objects, each aimed at a
 * child slot. FinalizeBerryAnimation, when called with a slot index, reveals that slot, plays a
 * sound and reports the running count. Finished reports completion once both picks and reveals
 * reach the count, and stores the total in the game state.
 */
using UnityEngine;

public class PickBerries : MonoBehaviour
{
	public delegate void SetCounter(int i); 

	/// <summary>
	/// Filled in Start after the berries are hidden; PickABerry cycles through it with pickIndex.
	/// </summary>
	private GameObject[] sourceBerry; 
	public GameObject animatedBerryPrefab;
	public float duration = 5.0f;
	public float yBias = 0.0f;
	public Transform sparkleEffect;
	
	private Vector3 destinationLocation;
	private Quaternion destinationQuat;
	private int berryIndex = 0;
	private int pickIndex = 0;
	private Transform animatedBerry; 
	private int numberOfBerries = 0;
	private int berriesPicked = 0;
	private float timeElapsed = 0.0f;
	private float speedup = 1.0f;
	private SetCounter setCounter;
	private int dingCount = 0;

	// Use this for initialization
	void Start ()
	{
		MakeBerriesInvisible();
		sourceBerry = GameObject.FindGameObjectsWithTag("berry-pick"); 
	}

	/// <summary>
	/// berryIndex, pickIndex and the callback are kept, so the next run continues from the same
	/// slots and source berries.
	/// </summary>
	public void ResetPickBerries()
	{
		MakeBerriesInvisible();
		numberOfBerries = 0;
		berriesPicked = 0;
		timeElapsed = 0.0f;
		speedup = 1.0f;
		dingCount = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Time will be used to trigger next berry sequence
		if (numberOfBerries > 0 
		    && berriesPicked < numberOfBerries)
		{
			timeElapsed += Time.deltaTime;
			// The first berry spawns at once; later ones wait duration / speedup. With duration 5
			// the gaps are 5 s before the second to fifth berries, 2.5 s before the sixth to
			// tenth, then 1.25 s.
			if (timeElapsed >= duration / speedup || berriesPicked == 0) {
				PickABerry();
				timeElapsed = 0.0f;
				berriesPicked += 1;
				if (berriesPicked == 5) {
					speedup = 2.0f * speedup;
				}
				else if (berriesPicked == 10) {
					speedup = 2.0f * speedup;
				}
			}
		}
	}
	
	void PickABerry()
	{
		if (sourceBerry != null)
		{
			animatedBerry = Instantiate(animatedBerryPrefab.transform, sourceBerry[pickIndex].transform.position, sourceBerry[pickIndex].transform.rotation); 
			animatedBerry.GetComponent<AnimateBerryMotion>().ResetAnimation(this.transform, berryIndex);
			berryIndex += 1;
			pickIndex += 1;
			
			// Both indexes wrap independently, berryIndex over child slots and pickIndex over
			// source berries, so spawning continues past either count.
			if (berryIndex >= this.transform.childCount)
			{
				berryIndex = 0;
			}	
			if (pickIndex >= sourceBerry.Length)
			{
				pickIndex = 0;
			}
		}
	}
	
	void OnMouseUp()
	{
		//Used for debugging purposes
		PickABerry();
	}
	
	public void FinalizeBerryAnimation(int argBerryIndex)
	{
		this.transform.GetChild(argBerryIndex).GetComponent<Renderer>().enabled = true;
		this.GetComponent<AudioSource>().Play();
		if (setCounter != null) {
			// dingCount counts reveals, not spawns, so it can lag berriesPicked until the
			// animations catch up.
			setCounter(++dingCount);
		}
	}
	
	public void MakeBerriesInvisible()
	{
		foreach (Transform child in transform)
		{
			// Only children named exactly Berry are hidden; other children keep their renderers.
			if (child.name == "Berry") {
				child.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Pick berries with count.
	/// </summary>
	/// <param name="berryCount">Berry count.</param>
	/// <param name="f">Callback function that receives the sound count.</param>
	public void PickBerriesWithCount(int berryCount, SetCounter f) {
		numberOfBerries = berryCount;
		setCounter = f;
	}

	public bool Finished()
	{
		// Requiring numberOfBerries > 0 keeps an unstarted or reset picker from counting as
		// finished.
		bool finished = numberOfBerries > 0 && berriesPicked >= numberOfBerries && dingCount >= numberOfBerries;
		if (finished) {
			GameState.TheState().numberOfBerriesPicked = berriesPicked;
		}
		return finished;
	}
}
