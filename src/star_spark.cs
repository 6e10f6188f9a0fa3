/*
 * Makes this object blink by switching its scale between full size and zero. Before each switch it
 * waits a new random time of up to one second.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class star_spark : MonoBehaviour {

	private float timing;

	private bool sparking;

	private float freq = 0.5f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		timing += Time.deltaTime;

		if (timing > freq) {
			if (!sparking) {
				sparking = true;
				transform.localScale = new Vector3 (1f, 1f, 1f);
				freq = Random.value;
			} else {
				sparking = false;
				transform.localScale = new Vector3 (0f, 0f, 0f);
				freq = Random.value;
			}
			timing = 0;
		}
	}
}
