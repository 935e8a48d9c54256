/*
 * Tank-style keyboard control: the horizontal axis turns the body at rotationSpeed degrees per
 * second, and the vertical axis drives the CharacterMotor forward or back in the direction the
 * body faces.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterMotor))]
public class FPSKeyboardController : MonoBehaviour {

    public float rotationSpeed = 30;

    CharacterMotor motor;

    void Awake () {
	    motor = GetComponent<CharacterMotor>();
	}
	
	void Update () {

        // Move forward / backward
        Vector3 forward = new Vector3(0, 0, Input.GetAxis("Vertical"));

        // Rotate left/right
        transform.Rotate(Vector3.up, Input.GetAxis("Horizontal") * rotationSpeed * Time.deltaTime);
        

        if (forward != Vector3.zero)
        {
            // The input is normalised and then scaled by the square of its length clamped to 1,
            // which gives a softer response near zero. For example, an axis value of 0.5 gives
            // speed 0.25, and -1 gives full reverse.
            float directionLength = forward.magnitude;
            forward /= directionLength;
            directionLength = Mathf.Min(1, directionLength);
            directionLength *= directionLength;            
            forward *= directionLength;
        }

        motor.inputMoveDirection = transform.rotation * forward;
        motor.inputJump = Input.GetButton("Jump");
    }
}
