/*
 * While the player stands in this trigger, registers ExecuteCutRope as the weapon handler's kill
 * action, together with the tomahawk object, and clears it again on exit.
 */
using UnityEngine;
using DG.Tweening;

public class EnableRopeCutting : MonoBehaviour {

	// Use this for initialization
    public GameObject tomahawk;
    WeaponHandler weaponHandler;
    
	void Start () {
        GameObject player = GameObject.FindWithTag("Player");
        weaponHandler = player.GetComponent<WeaponHandler>();
	}
	
	void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            other.GetComponent<WeaponHandler>().SetUpWeaponForKill(ExecuteCutRope, tomahawk);
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            // Passing nulls removes the cut action and the object from the handler.
            other.GetComponent<WeaponHandler>().SetUpWeaponForKill(null, null);
        }
    }

    

    void ExecuteCutRope() {
        // Only a tomahawk runs the cut sequence. Any other weapon shows a hint and marks the kill
        // attempt as failed on the handler.
        if (weaponHandler.killWeapon.Equals("tomahawk")) {
            if (tomahawk != null) {
                tomahawk.GetComponent<CutRopeWithTomahawk>().ExecuteCutRopeSequence();
            } 
        }
        else {
            GameHUD.ShowMessage("That didn't work! Try using a tomahawk!");
            weaponHandler.killDelegateSucceeded = false;
        }
    }
}
