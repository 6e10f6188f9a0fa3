/*
 * Turns this object about world Y, in a direction chosen once at start, until its right vector
 * lies within one degree of t1's position taken as a direction from the origin.
 */
using UnityEngine;

public class rotate_it : MonoBehaviour {
	public Transform t0;
	public Transform t1;

	Quaternion q = Quaternion.identity;
	Quaternion tq = Quaternion.identity;

	private float r_speed = 10;
	private float t_speed;
	private Vector3 eulerAngle = Vector3.zero;
	private bool r_dir = false;




	// Use this for initialization
	void Start () {
		Debug.Log ("angle=" + Vector3.Angle (transform.right, t1.position));
		Debug.Log ("cross=" + Vector3.Cross (transform.right, t1.position));
		// A positive Y cross component sets r_dir, so the yaw grows; otherwise it shrinks.
		if(Vector3.Cross (transform.right, t1.position).y > 0){
			r_dir = true;
		}
	}

	// Update is called once per frame
	void Update () {
		if(Vector3.Angle (transform.right, t1.position) > 1){
			if(r_dir){
				t_speed += r_speed * Time.deltaTime;

			}else
			{
				t_speed -= r_speed * Time.deltaTime;
			
			}
			// Yaw changes 10 degrees per second and replaces the whole rotation, dropping any
			// tilt.
			tq.eulerAngles = new Vector3(0,t_speed,0);
			transform.rotation =  tq;
		}
	}
}
