/*
 * Flips each sign between pointing toward its tipi and pointing away, and shows or hides its child
 * named Sign. PointSignAtTipi and PointSignAwayFromTipi check pointsToTipi before calling
 * FlipSign, so repeated calls leave the sign alone. FlipSign itself always toggles unless
 * neverFlips is set.
 */
using UnityEngine;

//************************************************************************************
//	The SignManager class is used to flip the direction of signs at the teepees as
//	needed - signs have to point toward their teepee while they're visible, but non
//	of them can be visible when the player is in a place where they aren't known
//	to have been pointed at a teepee, or else we'll appear to ahve cheated.
//	Signs also have a name that can be displayed (but presently aren't
//************************************************************************************

public class SignManager:MonoBehaviour
{
	public string signName= "untitled";	// This is set in the editor and only used for debugging.
	/// <summary>
	/// Must match the sign's starting orientation in the scene, since every flip simply inverts it.
	/// </summary>
	public bool pointsToTipi;
	public bool neverFlips;			// if true, Sign does not flip; used for start when, for sake of showing CD, all signs are hidden
	
	private GameObject sign;
	
	void Start ()
	{
		sign = transform.Find ("Sign").gameObject;
		
		// For debugging only
		if (sign == null)
		{
			print ("Couldn't find sign child!");
		}
	}

	private bool SignHasName ()
	{
		// Log output is produced only for names other than null, empty or the default untitled.
		return (signName != null && !signName.Equals ("untitled") && !signName.Equals (""));
	}


	
	public void FlipSign ()
	{
		if (SignHasName ())
		{
			Debug.Log ("Called FlipSign for " + signName);
		}
		
		if (neverFlips) return;		// safety - normally this method will never be called when this flag is true, but
									// this line will take care of it if it is and prevent the sign from flipping
		transform.Rotate (Vector3.up, 180);	// set sign to display other sign
		Vector3 v = transform.localScale;
		// Together the two steps mirror the sign across its local x axis. The turn maps local (x,
		// z) to (-x, -z), and negating the z scale maps that to (-x, z), so the arrow points the
		// other way while the face stays on the same side.
		transform.localScale = new Vector3 (v.x, v.y, -v.z);	// turn sign around so click brings player toward teepee
		pointsToTipi = !pointsToTipi;
	}
	
	public void PointSignAtTipi ()
	{
		if (SignHasName ())
		{
			Debug.Log ("Called PointSignAtTipi for " + signName);
		}
		
		if (!pointsToTipi)
		{
			FlipSign ();
		}
	}
	
	public void PointSignAwayFromTipi ()
	{
		if (SignHasName ())
		{
			Debug.Log ("Called PointSignAwayFromTipi for " + signName);
		}
		
		if (pointsToTipi)
		{
			FlipSign ();
		}
	}
	
	public void SetVisibility (bool makeVisible)
	{
		// Sometimes, depending on how the objects are used, the character can be hidden.
		// Make sure to check for that condition, and if the sign has been hidden, set it to visible.
		if (sign == null)
		{
			sign = transform.Find ("Sign").gameObject;
		}
		
		if (sign == null)
		{
			Debug.LogError ("sign is null! That's not right!");
			return;
		}
		
		// Only the Sign child is deactivated, so this script keeps running and the sign can still
		// be flipped while hidden.
		sign.SetActive(makeVisible);
	}
	
	public void MakeVisible ()
	{
		SetVisibility (true);
	}

	public void MakeInvisible ()
	{
		SetVisibility (false);
	}
}; // class SignManager
