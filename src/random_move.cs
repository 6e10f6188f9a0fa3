/*
 * Drifts this object upward and sideways each frame, then deactivates it once five seconds have
 * built up in timing.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class random_move : MonoBehaviour {

	[SerializeField]
	private bool random_dir;

	private float timing;

	private float speed = 0.02f;

	private float xx = 0.5f;
	private float zz = 0.5f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		timing += Time.deltaTime;

		if (random_dir) {
			// With random_dir set, a random factor from 0.01 to 1.01 changes each step, and xx and
			// zz come from set_speed.
			transform.localPosition += new Vector3 (xx, 1, zz) * speed * Time.deltaTime * (Random.value + 0.01f);
		} else {
			transform.localPosition += new Vector3 (0.3f, 1, 0.3f) * speed * Time.deltaTime;
		}

		if (timing > 5) {
			gameObject.SetActive (false);
		}
	}

	public void set_speed(float val, float x, float z) {
		speed = val;
		xx = x;
		zz = z;
	}
}
