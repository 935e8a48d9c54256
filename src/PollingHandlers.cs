/*
 * Holds a multicast delegate and calls every registered handler once per frame from Update.
 * Handlers can be added, removed one at a time, or all cleared.
 */
using UnityEngine;

public class PollingHandlers : MonoBehaviour {

	public delegate void PollingHandler();
	private PollingHandler handlers;

	public void AddHandler(PollingHandler h) {
		handlers += h;
	}

	public void RemoveHandler(PollingHandler h) {
		// Removing a handler that was never added leaves the list unchanged.
		handlers -= h;
	}

	public void RemoveAllHandlers() {
		handlers = null;
	}

	private void Update() {
		if (handlers != null) handlers();
	}
}
