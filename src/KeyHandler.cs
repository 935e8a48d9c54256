/*
 * Tracks pressed state for eight fixed keys from their down and up events each frame, so GetKey
 * reports whether a key is held. Names outside the list always read false.
 */
using System.Collections.Generic;
using UnityEngine;


public class KeyHandler : MonoBehaviour {

    string[] trackKeys = { "up", "down", "left", "right", "i", "j", "k", "l" };
    Dictionary<string, bool> keyOn = new Dictionary<string, bool>();


    void Start() {
        foreach (string key in trackKeys) {
            keyOn[key] = false;
        }
    }

    void Update() {
        foreach (string key in trackKeys) {
            if (Input.GetKeyDown(key)) {
                keyOn[key] = true;
            }
            else if (Input.GetKeyUp(key)) {
                keyOn[key] = false;
            }
        }
    }

    public bool GetKey(string key) {
        if (keyOn.ContainsKey(key) == false)
            return false;

        return keyOn[key];
    }
}
