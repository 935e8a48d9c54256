/*
 * Plays the rope's Fade_Out animation; OpenGate separately plays the gate's Open_Gate animation
 * and records it for GateIsOpen.
 */
using UnityEngine;

public class DissolveRope : MonoBehaviour {

	public GameObject gate;
	private bool gateIsOpen;

	public bool GateIsOpen {
		get {
			return gateIsOpen;
		}
	}

	public void Dissolve_Rope ()
		{
			GetComponent<Animation>().Play ("Fade_Out");
		}

	void OpenGate ()
		{
			gate.GetComponent<Animation>().Play ("Open_Gate");
			gateIsOpen = true;
		}
}
