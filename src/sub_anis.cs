/*
 * sub1 plays the "act" state of the Animator on the_obj, and sub0 looks up the same Animator and
 * logs a stop message. Both return early when the object or its Animator is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class sub_anis : MonoBehaviour {
	public GameObject the_obj;

	private Animator anim;

	public void sub1 () {
		if (the_obj == null) {
			return;
		}

		anim = the_obj.GetComponent<Animator> ();

		if (anim == null) {
			return;
		}
		anim.Play ("act");
		Debug.Log ("torvemex: sub anim play");
	}

	public void sub0 () {
		if (the_obj == null) {
			return;
		}
		anim = the_obj.GetComponent<Animator> ();

		if (anim == null) {
			return;
		}
		Debug.Log ("torvemex: sub anim stop");
	}
}
