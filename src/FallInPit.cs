/*
 * Pit trap: when the player enters, shows full-screen text, and its callback moves the player back
 * to the BeginPitsMarker object, takes one life and resets the pit colliders.
 */
using UnityEngine;
using System.Collections;

public class FallInPit : MonoBehaviour {
    GameHUD hud;
    GameObject beginPitsMarker;
    GameObject player;

    string pitText = "Whoops! You have fallen in a pit!\n\nYou lose one life and you have to go back "
        + " and start again.";

	void Start () {
        hud = GameHUD.TheGameHUD();
        // Found by name, so an object called BeginPitsMarker must exist in the scene at Start.
        beginPitsMarker = GameObject.Find("BeginPitsMarker");
        player = GameObject.FindGameObjectWithTag("Player");

    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        // The reset runs inside the callback, after the full-screen text has been handled, not at
        // the moment of entry.
        hud.PutFullScreenText(pitText, delegate()
        {
            player.transform.position = beginPitsMarker.transform.position;
            player.transform.rotation = beginPitsMarker.transform.rotation;
            GameState.TheState().DecrementLives();
            PitJumpEnter.ResetPitColliders();
        });
    }

    IEnumerator GoToPitsMarker()
    {

        yield return new WaitForSeconds(1.0f);
        player.transform.position = beginPitsMarker.transform.position;
        player.transform.rotation = beginPitsMarker.transform.rotation;

    }

}
