/*
 * Warns the player about the bear the first time something enters this trigger or collides with
 * it, and wakes the bear when the full-screen text is dismissed. Both handlers share firstTime, so
 * only the first of the two events shows the text.
 */
using UnityEngine;

// This script is on the game object "level4bear-collider"

public class Level4BearTrigger : MonoBehaviour {

    private bool firstTime = true;


    string bearWarningText = "Look out! An angry bear is heading this way!\n" +
                             "\nYou can use your lance to chase it away. Just use 'b' to get your items and pick the lance." +
                             "\nThen press the control key to throw it." +
                             "\n\nDon't try to use your knife, it's not big enough to stop a bear!";

    public GameObject bear;


    void OnTriggerEnter(Collider other) {
        if (firstTime == true) {
            GameHUD.TheGameHUD().PutFullScreenText(bearWarningText, () => {
                bear.GetComponent<BearLevel4>().WakeUp();
            });

            firstTime = false;
        }

    }

    void OnCollisionEnter(Collision collision) {
        MonoBehaviour.print("Saw a collision in Level4BearTrigger!");

        if (firstTime == true) {

            MonoBehaviour.print("Putting up HUD text.");

            GameHUD.TheGameHUD().PutFullScreenText(bearWarningText, () => {
                bear.GetComponent<BearLevel4>().WakeUp();
            });


            firstTime = false;
        }
    }

    /// <summary>
    /// Re-enables this object's collider and its first child's collider so the trigger can fire
    /// again after being switched off. firstTime still limits the warning to once.
    /// </summary>
    public void WakeUp() {
        GetComponent<Collider>().enabled = true;
        transform.GetChild(0).GetComponent<Collider>().enabled = true;

    }





}
