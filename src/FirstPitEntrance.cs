/*
 * First pit trap: on trigger entry shows a short message. Its callback returns to the web player
 * with a pits-page message, adds 100 to the score, and a second later moves the player to
 * BeginPitsMarker.
 */
using UnityEngine;
using System.Collections;

public class FirstPitEntrance : MonoBehaviour {
    GameHUD hud;
    GameObject beginPitsMarker;
    GameObject player;


    string pitText = "Whoops! You have fallen in a pit!";

    void Start () {
        hud = GameHUD.TheGameHUD();
        beginPitsMarker = GameObject.Find("BeginPitsMarker");
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void OnTriggerEnter(Collider other)
    {
        hud.PutFullScreenText(pitText, delegate()
        {
            TipiEntrance.TheEntrance().ReturnToWebPlayerWithMessage("GoToPitsPage");
            StartCoroutine(GoToPitsMarker());
            GameState.TheState().score += 100;
        });
    }

    IEnumerator GoToPitsMarker()
    {

        // Started from the message callback, so the player is moved one second after that callback
        // runs.
        yield return new WaitForSeconds(1.0f);
        player.transform.position = beginPitsMarker.transform.position;
        player.transform.rotation = beginPitsMarker.transform.rotation;
    }
}
