/*
 * Gives the sibling EasterEggMovie a trigger test that is true only once pit jumping has reached
 * PastAllPits.
 */
using UnityEngine;

public class WinterTimeEasterEgg : MonoBehaviour {
    void Start () {
    	EasterEggMovie mov = GetComponent<EasterEggMovie>();
    	if (mov != null) {
    		mov.triggerTest = TriggerTest;
    	}
    }
    
    bool TriggerTest() {
    	return GameState.TheState().pitJumpingStage == GameState.PitJumpingStage.PastAllPits;
    }
}
