/*
 * Makes each buffalo die once when an arrow hits it and counts the kills in the shared GameState.
 * When the shared count reaches five, the buffalo whose death made that count schedules the end of
 * the hunt. Ending the hunt shows a message, records the task and moves the player back.
 */
using UnityEngine;

public class Bison : MonoBehaviour {
    static float finishDelay = 2.5f;
    private bool deadBuffalo = false;
    GameState gameState;
    private const int totalNumberOfBuffalo = 5;

    public AudioClip deathSound;

    Animator animator;
    
    // Use this for initialization
	void Start ()
    {
        gameState = GameState.TheState();
        animator = GetComponent<Animator>();
        animator.Play("Idle");
    }

    private void OnCollisionEnter(Collision collision)
    {
        print("OnCollisionEnter called");
        // If bison collides with an arrow, kill the bison
        if(collision.gameObject.tag == "arrow")
        {
            // The flag keeps a second arrow from counting the same buffalo twice, and the arrow is
            // destroyed either way.
            if(!deadBuffalo)
            {
                KillBuffalo();
            }
            Destroy(collision.gameObject);
        }
    }

    private void KillBuffalo()
    {
        // Plays the source's own clip, then plays the optional death sound on top of it.
        GetComponent<AudioSource>().Play();

        if(deathSound)
        {
            GetComponent<AudioSource>().PlayOneShot(deathSound);
        }

        animator.Play("Cartoon Death");

        deadBuffalo = true;
        gameState.numberOfBuffaloKilled += 1;

	    // The count is shared across all buffalo. Kills one to four do nothing here, and the fifth
	    // schedules the finish 2.5 seconds later.
	    if(gameState.numberOfBuffaloKilled >= totalNumberOfBuffalo)
	    {
	        Invoke("WipedOutAllBuffalo", finishDelay);
	    }
    }

    string killedBuffaloText = "Congratulations. You have killed all of the buffalo!\n\n" +
			    "Time to return to the tipi with the buffalo meat!";
    private void WipedOutAllBuffalo()
    {
        TipiEntrance tipiEntrance = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();

        GameObject buffaloReturnPosition = GameObject.Find("Buffalo FP Return Position");
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        GameHUD.TheGameHUD().PutFullScreenText(killedBuffaloText, null);
        tipiEntrance.Level3GoBack();

        gameState.SetTaskCompleted("bison-hunt");
		gameState.buffaloHuntStage = GameState.BuffaloHuntStage.KilledAllBuffalo;

        // Moves the player to the return marker in the same call that shows the message.
        player.transform.position = buffaloReturnPosition.transform.position;
        player.transform.rotation = buffaloReturnPosition.transform.rotation;
    }
}
