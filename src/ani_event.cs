/*
 * Hides one object when the scene starts, then shows or hides it when start_spry_ani or
 * stop_spry_ani is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ani_event : MonoBehaviour {

	public GameObject spry_ani;

	// Use this for initialization
	void Start () {
		spry_ani.SetActive (false);
	}

	public void start_spry_ani () {
		spry_ani.SetActive (true);
	}

	public void stop_spry_ani () {
		spry_ani.SetActive (false);
	}
}
