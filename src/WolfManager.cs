/*
 * Shows as many tagged wolves as the current wolf number allows and hides the rest. In live mode,
 * each shown wolf is revived and set walking, the kill count is reset and the player is sent to
 * the wolf scene. Otherwise the shown wolves are laid dead and the count is set to their number.
 */
using System.Collections.Generic;
using UnityEngine;

public class WolfManager : MonoBehaviour {
    GameObject[] wolves;
    // The wolves whose spline has been started.
    private HashSet<GameObject> startedWolves = new HashSet<GameObject>();

    void Start() {
        wolves = GameObject.FindGameObjectsWithTag("wolf");
    }
    
    public void StartWolfScene (bool withLiveWolves = true) {
    	// For example, with 10 tagged wolves and 7 requested, wolves 0 to 6 are shown and 7 to 9
    	// are hidden.
    	int numWolvesToShow = Mathf.Min(wolves.Length, GameState.TheState().currentNumberOfWolves);
    	Debug.LogFormat("Starting wolf scene with {0} wolves, withLiveWolves = {1}",numWolvesToShow, withLiveWolves);
        
        for (int i = 0; i < numWolvesToShow; ++i) {
            wolves[i].GetComponent<SetWolfVisibility>().SetVisibility(true);
            
            if (withLiveWolves) {
	            WolfKill wolfKill = wolves [i].GetComponent<WolfKill> ();
	            if (wolfKill != null) {
	                wolfKill.UnkillWolf ();
	            }
	
	            SWS.splineMove spline = wolves [i].GetComponent<SWS.splineMove> ();
	            if (spline != null) {
	                // The spline is started the first time its wolf is shown; later calls resume it
	                // from where KillWolf paused it.
	                if (startedWolves.Add(wolves [i])) {
	                    spline.StartMove ();
	                } else {
	                    spline.Resume ();
	                }
	            }
	            
	            hoMoveWolf wolfMove = wolves [i].GetComponent<hoMoveWolf> ();
	            if (wolfMove != null) {
	                wolfMove.DelegatePlayWalk ();
	            }
            } else {
            	wolves[i].GetComponent<WolfKill>().KillWolf(false);
            }
        }
        
        for (int i = numWolvesToShow; i < wolves.Length; ++i) {
        	wolves[i].GetComponent<SetWolfVisibility>().SetVisibility(false);
        }
        
        if (withLiveWolves) {
            WolfKill.deadWolfCount = 0;
            GameObject.FindWithTag ("WolfTreeEmpty").GetComponent<WolfScene> ().GoToWolfScene ();
        } else {
        	WolfKill.deadWolfCount = numWolvesToShow;
        }
    }
    
    public void KillALlWolves() {
    }
}
