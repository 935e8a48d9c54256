/*
 * Forwards each collision on this object to its parent's OnCollisionEnter through SendMessage.
 */
using UnityEngine;

public class PassCollisionToParent : MonoBehaviour {

	void OnCollisionEnter(Collision collision) {
		transform.parent.gameObject.SendMessage("OnCollisionEnter", collision);
	}

}
