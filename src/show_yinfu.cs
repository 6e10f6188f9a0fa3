/*
 * Spawns random copies of the note objects under t_parent at the tempo read from ARPaint_status.
 * y1 starts the coroutine only while t_parent is inactive, and the coroutine keeps spawning while
 * t_parent stays active. y0 deactivates t_parent, stops the coroutine and destroys whatever is left
 * in show_list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class show_yinfu : MonoBehaviour {

	[SerializeField]
	private GameObject uiMan;

	[SerializeField]
	private GameObject t_parent;

	[SerializeField]
	private List<GameObject> yf_array = new List<GameObject>();

	private List<GameObject> show_list = new List<GameObject>();

	private float tempo= 0.8f;

	public void y1() {
		if (!t_parent.activeSelf) {
			t_parent.SetActive (true);
			tempo = uiMan.GetComponent<ARPaint_status> ().piano_tempo;
			StartCoroutine (creat_yf ());
		}
	}

	public void y0() {
		if (t_parent.activeSelf) {
			t_parent.SetActive (false);
		}
		StopAllCoroutines ();

		if (show_list.Count == 0) {
			return; 
		}

		foreach (GameObject item_n in show_list) {
			Destroy (item_n);
		}
		show_list.Clear ();
	}

	private IEnumerator creat_yf () {
		while (t_parent.activeSelf) {
			GameObject ob_t = null;
			// The integer form of Range excludes the upper bound, so idx runs from 0 to Count - 1.
			int idx = UnityEngine.Random.Range (0, yf_array.Count);
			ob_t = GameObject.Instantiate (yf_array [idx], yf_array [idx].transform.position, yf_array [idx].transform.rotation);
			ob_t.transform.parent = t_parent.transform;
			ob_t.transform.localScale = yf_array [idx].transform.localScale;
			// The integer Range(-1, 2) returns -1, 0 or 1. With tempo 0.8, xx is -0.7, 0 or 0.7 and
			// the speed is 0.07.
			float xx = (1.5f - tempo) * Random.Range (-1, 2);
			float zz = (1.5f - tempo) * Random.Range (-1, 2);
			ob_t.GetComponent<random_move> ().set_speed ((1.5f - tempo) * 0.1f, xx,zz);
			show_list.Add (ob_t);
			ob_t.SetActive (true);
			yield return new WaitForSeconds (tempo);
		}

		foreach (GameObject item_n in show_list) {
			Destroy (item_n);
		}
		show_list.Clear ();
	}
}
