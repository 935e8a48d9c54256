using UnityEngine;

/* LakeCollider 
 * 
 * A triggering collider that is attached to the lake collider in the mining level.
 * You are supposed to ride on raft, but if you accidentally fall off the raft, 
 * you should lose a life and return to the path.
 * 
 * This script is attached to the LakeCollider GameObject in the mining level
 * 
 */

public class LakeCollider : MonoBehaviour {

    void OnTriggerEnter(Collider other) {
        Debug.Log("Lake trigger: triggered by " + other.gameObject.name);

        GameHUD.ShowMessage("Whoops! You fell into the lake! Lose a life and go back to the path!", null);

        ReturnToPath(other.gameObject);

        GameState.TheState().DecrementLives();
    }

    void ReturnToPath(GameObject g) {

        // Want the game object with the collider here, not its parent object where we want the Constrain script
        ConstrainToPath constrainScript = g.GetComponent<ConstrainToPath>();

        if (constrainScript != null) {
            constrainScript.PutBackOnCurrentPath();
        }
    }


}
