/*
 * When a collider enters this trigger and showInstructionPage is on, asks the web page to show the
 * instructions once, before any stage starts, and awards 100 points.
 */
using UnityEngine;

//************************************************************************************
//	Script to have the web page display the game instructions the first time this
//	collider is entered.
//************************************************************************************

public class StartingColliderScript : MonoBehaviour
{
    static bool showInstructionPage = false;                // Set to false if you don't what the web page to display instructions first

	void OnTriggerEnter (Collider other)
	{
        // The else belongs to the inner if. With the flag on, a repeat entry or an entry after a
        // stage has begun only marks the page as seen.
        if (showInstructionPage)
            if (!GameState.TheState().seenInstructionPage && GameState.TheState().currentGameStage == GameState.GameStage.One)
	{
		GameController.controller.RunWebFunction ("ShowInstructionPages", "", "", "");
		GameState.TheState().seenInstructionPage = true;
		GameState.TheState().score += 100;
	}
            else GameState.TheState().seenInstructionPage = true;    // Should have been set already; this is a safety 
    }
}
