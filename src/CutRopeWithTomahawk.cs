using UnityEngine;

public class CutRopeWithTomahawk : MonoBehaviour {

	public GameObject rope;

	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().enabled = false;
	}

	public void ExecuteCutRopeSequence ()
		{
			// Make warrior appear with tomahawk
			GetComponent<Renderer>().enabled = true;
			GetComponent<Animation>().Play ("Cut_Rope_With_Tomahawk");
		}

	public void CutRope ()
		{
			rope.SendMessage ("Dissolve_Rope");
		}
}
