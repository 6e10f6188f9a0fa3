/*
 * Plays one of two audio sources from the start, chosen by index, and stops both sources together.
 */
using UnityEngine;
using UnityEngine.UI;

public class play_anis_sound : MonoBehaviour {

	public AudioSource the_sound;
	public AudioSource the_sound2;

	public void aup1(int ind){
		// Index 0 picks the_sound; any other value, such as 1 or 7, picks the_sound2.
		if (ind == 0) {
			if (the_sound != null) {
				Debug.Log ("torvemex: play sound1");
				// Stopping first makes a repeated call restart the clip from the beginning.
				if (the_sound.isPlaying) {
					the_sound.Stop ();
				}
				the_sound.Play ();
			}
		} else {
			if (the_sound2 != null) {
				Debug.Log ("torvemex: play sound2");
				if (the_sound2.isPlaying) {
					the_sound2.Stop ();
				}
				the_sound2.Play ();
			}

		}
	}

	public void aup0(){
		if (the_sound != null) {
			Debug.Log ("torvemex: stop sound1");
			if (the_sound.isPlaying) {
				the_sound.Stop ();
			}
		}

		if (the_sound2 != null) {
			Debug.Log ("torvemex: stop sound2");
			if (the_sound2.isPlaying) {
				the_sound2.Stop ();
			}
		}


	}
}
