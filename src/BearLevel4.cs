/*
 * Controls the bear that approaches the player and can be chased off with the lance. WakeUp shows
 * the mesh, starts the path movement and registers KillBear with the player's WeaponHandler.
 * Update does nothing until the end of the path is reported. After that, the bear cycles through
 * taunt and attack animations. A lance hit switches it to running away from the player, with a
 * message after 4 seconds and deactivation after 20.
 */
using UnityEngine;
using System.Collections;
using SWS;

// Script to handle the approaching berry eating bear
public class BearLevel4 : MonoBehaviour
{
	public float runawaySpeed = 5.0f;
    public AudioClip runawaySound;
    public Collider bearBarrier;
	
	private float timeInterval = 10.0f;
	private float idleInterval = 1.5f;

	private float nextStandTime = 0.0f;
	private float nextIdleTime = 0.0f;
	
	private float ourTime = 0.0f;
	private bool awake = false;
	private bool initialAnimationFinished = false;
	private bool runningAway = false;
    private bool startedRunningAway = false;
    private bool bearGone = false;
    private WeaponHandler weaponHandler;
    private GameObject spear;
    private GameObject player;
    private float altitude;

	void Start ()
	{
		GetComponent<Animation>()["B_Stand_Taunt"].wrapMode = WrapMode.Once;
		GetComponent<Animation>()["B_Attack_1"].wrapMode = WrapMode.Once;
		player = GameObject.FindGameObjectWithTag ("Player");
		weaponHandler = player.GetComponent<WeaponHandler>();
		spear = transform.Find ("armature/root/spear").gameObject;
	}

	void Update ()
	{
	    if ( ! awake || ! initialAnimationFinished || bearGone) {
	        return;
	    }
	
		if (runningAway)
		{
			// time to run away screaming
			if (startedRunningAway) {
			    GetComponent<Animation>().CrossFade("B_Run");
			    startedRunningAway = false;
                // The height above the terrain is recorded once so that later frames keep the bear
                // at the same clearance over uneven ground.
                altitude = transform.position.y - Terrain.activeTerrain.SampleHeight(transform.position);

                GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().PlayOneShot(runawaySound);
                StartCoroutine(KillBearDialog(4.0f));
                StartCoroutine(BearGoAway(20.0f));
			}

			// Looking from the player toward the bear gives the direction away from the player.
			// Slerping a tenth of the way each frame turns the bear gradually.
			Quaternion dirInCircle = 
				Quaternion.LookRotation(transform.position-player.transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation,dirInCircle, 0.1f);
			
			// increase the distance between the bear and the player to scare
			// the bear away
			transform.Translate(Vector3.forward * runawaySpeed * Time.deltaTime);
			// This adds the difference between the recorded clearance and the current one, so the
			// bear follows the terrain's height as it runs.
			transform.Translate(Vector3.up * (altitude - transform.position.y + Terrain.activeTerrain.SampleHeight(transform.position)));


        } else {
			ourTime += Time.deltaTime;
			// With the defaults, the bear taunts on the first frame, attacks and queues idle about
			// 1.5 s later, taunts again at 10 s and attacks near 11.5 s, repeating every 10 s.
			if (nextStandTime < ourTime)
			{
				GetComponent<Animation>().CrossFade("B_Stand_Taunt");
				nextIdleTime = ourTime + idleInterval;
				nextStandTime += timeInterval;
			}
			if (nextIdleTime < ourTime)
			{
				GetComponent<Animation>().CrossFade("B_Attack_1");
				GetComponent<Animation>().CrossFadeQueued("B_Idle");
				nextIdleTime += timeInterval;
			}
		}
	}
	
	public void WakeUp ()
	{	
		// turn on the skinned mesh renderer that was off during the transparent bear barrier sequence
		GetComponentInChildren<SkinnedMeshRenderer>().enabled = true; 
		GetComponent<splineMove>().StartMove();
		GetComponent<AudioSource>().Play();		
		awake = true;
		// KillBear and the spear are handed to the weapon handler only once the bear has been
		// woken.
		weaponHandler.SetUpWeaponForKill(() => { KillBear(); }, spear);
	}
	
	// this is called by a KillAnimal prefab when the player uses a weapon
	public void KillBear()
	{
	    // The bear can only be killed by the lance, all others are ineffective
		if (weaponHandler.killWeapon.Equals("lance"))
		{		
			spear.transform.Find ("spear").GetComponent <Renderer>().enabled = true;	// turn on the spear that was previously off
			runningAway = true;
			// This one-frame flag makes the next Update run the one-time setup for running away.
			startedRunningAway = true;
			bearBarrier.enabled = false;
		    GameState.TheState().berryPickingStage = GameState.BerryPickingStage.EncouteredBear;	// letting the game state know this event happened
		}
		else
		{
		    GameHUD.ShowMessage("That didn't work! You need to use the lance!");
		    weaponHandler.killDelegateSucceeded = false;	// flag to the cycler that the throw/click/space kill failed
		}
	}	
	
	public void DelegateLastWaypoint () // last tweener callback function reached
	{
	    // Reaching the end of the path unlocks Update's behaviour, and stopping the spline keeps
	    // the bear in place for its taunts.
	    initialAnimationFinished = true;
		GetComponent<splineMove>().Stop();
		GameObject.Find("Level4BearCollider").SetActive(false);	// disables invisible collider that shows the bear is dying after it gets a spear
	}
	
	// These appear to be unnecessary... but we can't delete them
	//b/c they are called in the animations and no error checking is done
	//there - so can't remove them w/o corresponding changes in the 
	//hundreds of anim/*.asset's in the repo.
	public void DelegatePlayWalk ()
	{
	}
	
	// These appear to be unnecessary... but we can't delete them
	//b/c they are called in the animations and no error checking is done
	//there - so can't remove them w/o corresponding changes in the 
	//hundreds of anim/*.asset's in the repo.
	public void DelegatePlayIdle ()
	{
	}

    // These appear to be unnecessary... but we can't delete them
	//b/c they are called in the animations and no error checking is done
	//there - so can't remove them w/o corresponding changes in the 
	//hundreds of anim/*.asset's in the repo.
    public void DelegateStart ()
	{
	}

    public void EndBearPath()
	{
	    // This sets the same flag as DelegateLastWaypoint but does not stop the spline or hide the
	    // collider.
	    initialAnimationFinished = true;
	}
	
	private IEnumerator KillBearDialog(float time)
	{
		yield return new WaitForSeconds(time);
        GameHUD.TheGameHUD().PutFullScreenText("Congratulations! You chased the bear away.\n"
            + "Run back home with the berries!");
	}

    private IEnumerator BearGoAway(float time)
    {
        yield return new WaitForSeconds(time);
        // Disable the bear, it should be across the map by now.
        GetComponent<AudioSource>().Stop();
        GetComponent<Animation>().Stop();
        // Deactivating the object also stops its Update and any coroutines still running on it.
        gameObject.SetActive(false);
    }
}
