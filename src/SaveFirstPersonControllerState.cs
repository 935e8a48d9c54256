/*
 * Keeps the player's world position in the shared JSON game data by registering a save callback
 * and a restore callback with the object tagged GameState. That object calls SaveState and
 * RestoreState itself. Registering in Awake and removing in OnDestroy keep it from calling into a
 * destroyed player.
 */
using UnityEngine;

//************************************************************************************
// 	SaveFirstPersonControllerState
//
//	This script, when attached to a player object, saves the position of the player
//	with the JSONData game data of the GameState object via JSON callback methods.
//************************************************************************************
public class SaveFirstPersonControllerState : MonoBehaviour {

//  Setup function
	void Awake ()
	{
		// Locate a game state object and add my delegate functions to it
		GameObject gs = GameObject.FindWithTag("GameState");
		// Without a GameState object nothing is registered, so the position is neither saved nor
		// restored.
		if (gs != null)
		{
			gs.GetComponent<JSONGameData>().GameData.AddSaverDelegate(SaveState);
			gs.GetComponent<JSONGameData>().GameData.AddRestorerDelegate(RestoreState);
			// The game data outlives a scene load, so a player of the new scene takes what it holds.
			RestoreState(gs.GetComponent<JSONGameData>().GameData);
		}
	}

	void OnDestroy ()
	{
		// Remove my delegate functions from the game state object
		GameObject gs = GameObject.FindWithTag("GameState");
		if (gs != null)
		{
			gs.GetComponent<JSONGameData>().GameData.RemoveSaverDelegate(SaveState);
			gs.GetComponent<JSONGameData>().GameData.RemoveRestorerDelegate(RestoreState);
		}
	}

// Save function called by the game state object 'singleton
	void SaveState (JSONData g)
	{
		// Store the local position in the game singleton
		g["FirstPersonController"]["position"].SetVector3 (transform.position);
	}

// Restore function called by the game state object 'singleton
	void RestoreState(JSONData g)
	{
		// Restore the local position from the game singleton
		if (g.HasKey("FirstPersonController"))
		{
			// Only the top-level key is checked, so with no saved entry the scene position stays
			// unchanged.
			transform.position =  g["FirstPersonController"]["position"].GetVector3 ();
		}
	}

}
