/*
 * Plays the animation on my_ani when play_it runs.
 */
using UnityEngine;

public class play_animation : MonoBehaviour {
	public Animation my_ani;
 
	private void play_it(){
		my_ani.Play ();
	}
}
