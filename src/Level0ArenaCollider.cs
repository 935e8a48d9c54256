using UnityEngine;


// This script is attached to the arena cube object found in the level0.scene hierarchy.
// A player leaving the arena is sent back to the start.



public class Level0ArenaCollider : MonoBehaviour {

    static string playerTag = "level0player";

    void OnTriggerExit(Collider other) {

        if (other.CompareTag(playerTag)) {
            LevelZeroPlayer player = other.GetComponent<LevelZeroPlayer>();

            if (player != null) {
                player.MotorControlEnable(false);


                GameHUD.ShowMessage("You can't leave the arena without finding the correct answer! Back you go!",
                    () => {
                        player.StartOver(true);
                        player.MotorControlEnable(true);
                    });
            }
        }
    }

}
