/*
 * On the first click, records the horse easter egg in the shared game state and sends
 * PlayHorseEasterEgg back to the web player. Later clicks do nothing.
 */
using System;
using UnityEngine;



public class HorseEasterEgg : MonoBehaviour {
    GameState state;
    TipiEntrance tipiEntrance;

    void Start() {
        state = GameState.TheState();
        tipiEntrance = TipiEntrance.TheEntrance();
    }

    void OnMouseDown() {
        if (!state.easterEggs.Contains(lookupString)) {
            state.easterEggs.Add(lookupString);
            tipiEntrance.ReturnToWebPlayerWithMessage("PlayHorseEasterEgg", "", "", "");
        }
    }

    const string lookupString = "Horse";
}
