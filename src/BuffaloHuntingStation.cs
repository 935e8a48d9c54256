/*
 * Gives the player the bow only inside this trigger, activating the player's "Bow and Arrow" child
 * on entry and deactivating it on exit.
 */
using UnityEngine;

public class BuffaloHuntingStation : MonoBehaviour {

	
    // This function is called when the game player enters the trigger area of a collider attached to this object
    void OnTriggerEnter(Collider collider) 
    {
		// If the player walks into the trigger zone, give the player the bow and arrow
        // Determine if this is the player by looking at the game object's tag
        if(collider.gameObject.tag == "Player")
        {
            // Transform.Find returns null when the player has no such child, and this line then
            // throws.
            collider.transform.Find("Bow and Arrow").gameObject.SetActive(true); 
        }
    }

	void OnTriggerExit(Collider collider) 
    {
		// If the player walks out of the trigger zone, take the bow and arrow away
        // Determine if this is the player by looking at the game object's tag
        if(collider.gameObject.tag == "Player")
        {
            collider.transform.Find("Bow and Arrow").gameObject.SetActive(false); 
        }
    }
}
