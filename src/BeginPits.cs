/*
 * Shows the pit-jumping instructions full screen the first time any collider enters this trigger,
 * and firstTime stops later entries from repeating them.
 */
using UnityEngine;

public class BeginPits : MonoBehaviour 
{
    private bool firstTime = true;
    private string beginPitsText =
        "You must jump over all of the pits to get away!\n\n" +
		"To jump, hit the space key while moving.\n\n";
		
	void OnTriggerEnter (Collider other) 
	{
	    if (firstTime) {
	        Debug.Log ("We made it outta the pit!");
	        GameHUD.TheGameHUD().PutFullScreenText(beginPitsText);
	        firstTime = false;
	    }
	}
	
}
