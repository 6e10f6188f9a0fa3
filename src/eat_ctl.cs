/*
 * Hides the food object at start, then shows it on eat_begin and hides it on eat_end.
 */
using UnityEngine;
using UnityEngine.UI;

public class eat_ctl : MonoBehaviour {

	public GameObject food;

	// Use this for initialization
	void Start () {
		food.SetActive (false);
	}
	
	public void eat_begin () {
		food.SetActive (true);
	}

	public void eat_end () {
		food.SetActive (false);
	}
}
