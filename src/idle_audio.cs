/*
 * au1 restarts one audio source from the beginning and au0 stops it; both do nothing when no
 * source is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class idle_audio : MonoBehaviour {

	public AudioSource the_sound;

	public void au1(){
		if (the_sound != null) {
			Debug.Log ("torvemex: play sound1");
			if (the_sound.isPlaying) {
				the_sound.Stop ();
			}
			the_sound.Play ();
		}
	}

	public void au0(){
		if (the_sound != null) {
			Debug.Log ("torvemex: stop sound1");
			if (the_sound.isPlaying) {
				the_sound.Stop ();
			}
		}
	}
}
