/*
 * Keeps two looping background sources, camp and forest, and lets other scripts pause and restart
 * them. Start records the editor volumes and the forest's original clip. Stopping zeroes the
 * volumes and pauses both sources. Restarting restores the stored volumes and picks the forest
 * clip by game stage.
 */
using UnityEngine;

public class BackgroundSound : MonoBehaviour
{
	public AudioSource backgroundForest;
	public AudioSource backgroundCamp;
	
	// Stored volumes so when we change the volume it doesn't get reset.
	private float backgroundCampVolume;
	private float backgroundForestVolume;
	
	public AudioClip stageFourBackgroundClip;
	public AudioClip stageFiveBackgroundClip;
	
	private AudioClip defaultClip;
	
	// Use this for initialization
	void Start ()
	{
		defaultClip = backgroundForest.clip;
		// Store the volumes set in the editor and then start all the clips.
		// If we need to alter the clip per stage they won't interrupt each other:
		backgroundCampVolume = backgroundCamp.volume;
		backgroundForestVolume = backgroundForest.volume;
		// Also make it so they don't get muted when the audiolistener is
		// muted:
		backgroundCamp.ignoreListenerVolume = true;
		backgroundForest.ignoreListenerVolume = true;
		backgroundCamp.Play();
		backgroundForest.Play();
	}
	
	public void StopBackgroundSound() {
		backgroundCamp.volume = 0;
		backgroundCamp.Pause();
		backgroundForest.volume = 0;
		backgroundForest.Pause();
	}
	
	// This allows other scripts to manage the background sounds.
	public void StartBackgroundSound(AudioClip forestBackgroundClip=null) {
	
		backgroundCamp.volume = backgroundCampVolume;
		backgroundCamp.Play();
		
		// If no background clip is passed, use ours set in editor.
		if (forestBackgroundClip == null) {
			// With no clip passed, stages Four and Five use their own clips. Any other stage, or
			// an unassigned stage clip, falls back to the default captured in Start.
			if (GameState.TheState().currentGameStage == GameState.GameStage.Four) {
				forestBackgroundClip = stageFourBackgroundClip;
			} else if (GameState.TheState().currentGameStage == GameState.GameStage.Five) {
				forestBackgroundClip = stageFiveBackgroundClip;
			}
		}
		
		backgroundForest.volume = backgroundForestVolume;
		if (forestBackgroundClip == null) {
			backgroundForest.clip = defaultClip;
		} else {
			backgroundForest.clip = forestBackgroundClip;
		}
		backgroundForest.Play();
	}
	
	public void SetBackgroundCampVolume(float newVolume) {
		backgroundCampVolume = newVolume;
		// A volume of zero marks a stopped source, so in that case the new level is only stored
		// and is applied by the next StartBackgroundSound.
		if (backgroundCamp && backgroundCamp.volume != 0) {
			backgroundCamp.volume = backgroundCampVolume;
		}
	}
	
	public void SetBackgroundForestVolume(float newVolume) {
		backgroundForestVolume = newVolume;
		// The same zero-volume rule applies to the forest source.
		if (backgroundForest && backgroundForest.volume != 0) {
			backgroundForest.volume = backgroundForestVolume;
		}
	}
	
	public void PlayBackgroundSoundClip(AudioClip clip) {
		// First stop any background forest music.
		backgroundForest.Stop();
		
		// Then play it like normal.
		backgroundForest.PlayOneShot(clip);
	}
}
