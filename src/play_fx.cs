/*
 * Sizes and starts a main particle effect and a list of extra effects, then stops and hides them
 * all. Before starting, the size follows the ground's x scale when ground is active and the
 * parent's x scale when it is not, each multiplied by its own rate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class play_fx : MonoBehaviour {

	[SerializeField]
	private GameObject fx;

	[SerializeField]
	private GameObject ground;

	[SerializeField]
	private List<GameObject> fxs = new List<GameObject>();

	[SerializeField]
	private float out_place_rate = 0.5f;

	[SerializeField]
	private float int_place_rate = 0.5f;

	public void f1() {
		if (ground != null) {
			if (ground.activeSelf) {
				// For example, a ground x scale of 2 and an int_place_rate of 0.5 give every
				// effect a uniform scale of 1.
				fx.transform.localScale = new Vector3 (1f, 1f, 1f) * ground.transform.localScale.x * int_place_rate;
				foreach (GameObject fx_n in fxs) {
					fx_n.transform.localScale = new Vector3 (1f, 1f, 1f) * ground.transform.localScale.x * int_place_rate;
				}
			} else {
				fx.transform.localScale = new Vector3 (1f, 1f, 1f) * transform.parent.transform.localScale.x * out_place_rate;
				foreach (GameObject fx_n in fxs) {
					fx_n.transform.localScale = new Vector3 (1f, 1f, 1f) * transform.parent.transform.localScale.x * out_place_rate;
				}
			}
		}

		// Effects start only while the main effect is off. A second f1 during playback still
		// resizes them but does not restart them.
		if (!fx.activeSelf) {
			fx.SetActive (true);
			fx.GetComponent<ParticleSystem> ().Play ();
			foreach (GameObject fx_n in fxs) {
				fx_n.SetActive (true);
				fx_n.GetComponent<ParticleSystem> ().Play ();
			}
		}
	}

	public void f0() {
		if (fx.activeSelf) {
			fx.GetComponent<ParticleSystem> ().Stop ();
			fx.SetActive (false);
		}
		foreach (GameObject fx_n in fxs) {
			fx_n.GetComponent<ParticleSystem> ().Stop ();
			fx_n.SetActive (false);
		}
	}
}
