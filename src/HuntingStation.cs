using UnityEngine;


// This script is set on the hunting-station GameObject

public class HuntingStation : MonoBehaviour {

    private void OnTriggerEnter(Collider collider) {
        MonoBehaviour.print("Entered Hunting Station collider");

        if (collider.gameObject.tag == "Player") {
            GameObject bowAndArrows = collider.gameObject.GetComponent<WeaponHandler>().bowAndArrow;

            if (bowAndArrows == null) {
                MonoBehaviour.print("bowAndArrow is null!");
                return;
            }

            bowAndArrows.gameObject.SetActive(true);
        }
    }

    void OnTriggerExit(Collider collider) {
        if (collider.gameObject.tag == "Player") {

            DisableBowAndArrow();
        }
    }


    private void DisableBowAndArrow() {
        // The game object is a child of the player, so look up the player by tag
        GameObject playerGameObject = GameObject.FindWithTag("Player");


        GameObject bowAndArrows = playerGameObject.gameObject.GetComponent<WeaponHandler>().bowAndArrow;

        if (bowAndArrows == null) {
            return;
        }
        bowAndArrows.gameObject.SetActive(false);
    }

    /*
     * Allows us to disable / enable this trigger if needed for puzzles or level design
     * The defaults to parameter enable = true, if you want to disable the trigger, call this function
     *  with a false argument, and later call it with true if you want to enable again
     */
    public void SetArrowTriggerEnabled(bool enable = true) {

        BoxCollider collider = gameObject.GetComponent<BoxCollider>();


        // If we're turning it on, just enable the box collider
        if (enable == true) {
            if (collider != null) {
                collider.enabled = true;
            }
        }

        // If we're turning it off, make sure we disable the hunting and the box collider
        else {
            if (collider != null) {
                collider.enabled = false;
            }
            DisableBowAndArrow();
        }
    }
}
