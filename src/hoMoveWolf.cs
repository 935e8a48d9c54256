/*
 * Drives the wolf's animation from animation and movement events. Looping clips are set up at
 * start, and an idle event pauses the spline movement and sits the wolf for idleTime seconds.
 * Walking then resumes only if WolfKill does not report it dead, and howl events play a one-shot
 * sound.
 */
using UnityEngine;
using System.Collections;
using SWS;

public class hoMoveWolf : MonoBehaviour 
{
	public AudioClip howlSound;
	public float idleTime = 10f;
	
	// called by start move event
	public void DelegateStart () 
	{
		GetComponent<Animation>()["WalkInPlace"].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()["sitidle"].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
	}

	// called by idle animation event
	public void DelegatePlayIdle () 
	{
		// The path is halted here, and only the coroutine started below resumes it, so the pause
		// and the coroutine must stay paired.
		GetComponent<splineMove>().Pause(0.0f);
		GetComponent<Animation>().CrossFade("sitidle");
		StartCoroutine(ResumeWalkAnimation());
	}


	private IEnumerator ResumeWalkAnimation() 
	{
		yield return new WaitForSeconds(idleTime);
		//Somehow wolf is resumed despite being dead, so check if dead before
		//resuming.
		if (!GetComponent<WolfKill>().IsDead()) {
			GetComponent<splineMove>().Resume();
			GetComponent<Animation>().CrossFade("WalkInPlace");
		}
	}

	// called by howl animation event
	public void DelegatePlayHowl () 
	{
		if (howlSound != null) 
		{
			GetComponent<AudioSource>().PlayOneShot(howlSound);
		}
	}		
	

	// called by walk animation event
	public void DelegatePlayWalk () 
	{
		GetComponent<Animation>()["WalkInPlace"].wrapMode = WrapMode.Loop;
		GetComponent<Animation>().CrossFade("WalkInPlace");
	}
}
