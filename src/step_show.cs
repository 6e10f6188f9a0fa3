/*
 * Shrinks a footprint by one percent in x and z each frame while keeping y at 1, then hides it
 * after 2.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class step_show : MonoBehaviour {

	private float show_time;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		show_time += Time.deltaTime;

		if (show_time > 2.5f) {
			gameObject.SetActive (false);
		} else {
			transform.localScale = new Vector3(transform.localScale.x * 0.99f, 1f,transform.localScale.z * 0.99f);
		}
	}
}
