/*
 * Hides every prop in the list at start, then shows or hides one prop by its index, or all of them
 * when the index is 99.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ani_events_ctl : MonoBehaviour {

	public List<GameObject> daoju = new List<GameObject>();

	// Use this for initialization
	void Start () {
		foreach (GameObject dj in daoju) {
			dj.SetActive (false);
		}
	}

	public void djshow (int dj) {
		if (dj == 99) {
			foreach (GameObject djn in daoju) {
				djn.SetActive (true);
			}
		} else {
			// Only indexes below the list count are used, so 5 on a three-item list does nothing.
			if (daoju.Count > dj) {
				daoju [dj].SetActive (true);
			}
		}
	}

	public void djhide (int dj) {
		if (dj == 99) {
			foreach (GameObject djn in daoju) {
				djn.SetActive (false);
			}
		} else {
			if (daoju.Count > dj) {
				daoju [dj].SetActive (false);
			}
		}
	}
}
