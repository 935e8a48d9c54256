/*
 * Switches the player's movement components on and off after finding them by type name. Start ties
 * them to the GameController events for switching to HTML and back to the 3D world.
 * MotorControlEnable does the same on demand and clears the stored velocity first when turning
 * them off.
 */
using UnityEngine;

public class CharacterMotorModifier : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        MonoBehaviour cMotor = GetComponent("CharacterMotor") as MonoBehaviour;
        MonoBehaviour fpsKeyboardController = GetComponent("FPSKeyboardController") as MonoBehaviour;

	// GameController.controller must already be set when this Start runs, or subscribing throws.
	GameController gameController = GameController.controller;
 
        // The delegates keep the component references found above and reuse them on every switch.
        gameController.OnSwitchToHTML += delegate()
        {
            cMotor.enabled = false;
            fpsKeyboardController.enabled = false;
        };

        gameController.OnSwitchTo3dWorld += delegate()
        {
            cMotor.enabled = true;
            fpsKeyboardController.enabled = true;
            
        };
    }

    public void MotorControlEnable(bool enable = true)
    {
        // Before disabling the motor, stop the player completely from sliding
        if(!enable)
        {
            CharacterMotor cMotor = GetComponent<CharacterMotor>();
            // Zeroing both velocities means the motor does not resume with old momentum when it is
            // enabled again.
            cMotor.movement.velocity = Vector3.zero;
            cMotor.movement.frameVelocity = Vector3.zero;
        }

        // Change whether the motor or keyboard controller are enabled/disabled
        MonoBehaviour theMotor = GetComponent("CharacterMotor") as MonoBehaviour;
        MonoBehaviour keyboardController = GetComponent("FPSKeyboardController") as MonoBehaviour;
        theMotor.enabled = enable;
        keyboardController.enabled = enable;
    }
}
