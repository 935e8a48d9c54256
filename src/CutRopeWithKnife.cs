/*
 * Plays the warrior's Cut_Rope animation, and CutRope calls Dissolve_Rope on the rope object
 * through SendMessage.
 */
using UnityEngine;

public class CutRopeWithKnife : MonoBehaviour {

	public GameObject rope;

	public void ExecuteCutRopeSequence ()
		{
			// Make warrior appear with knife
			GetComponent<Animation>().Play ("Cut_Rope");
		}

	public void CutRope ()
		{
			rope.SendMessage ("Dissolve_Rope");
		}
}
