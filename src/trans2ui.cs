/*
 * Each frame, moves this object to the world point that sc_a's position maps to when read as
 * screen coordinates through the main camera.
 */
using UnityEngine;

public class trans2ui : MonoBehaviour {

	private Vector3 w_p;
	private Transform s_c;
	public Transform sc_a;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		w_p = Camera.main.ScreenToWorldPoint(new Vector3(sc_a.position.x,sc_a.position.y,0.0f));
		this.gameObject.transform.position= new Vector3(w_p.x,w_p.y,w_p.z);
		
	}
}
