/*
 * Switches the gun_fire object on when f1 is called and off when f0 is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;


public class gun_light : MonoBehaviour {

	[SerializeField]
	private GameObject gun_fire;

	[SerializeField]
	private Transform p0;

	[SerializeField]
	private Transform p1;

	[SerializeField]
	private GameObject ground;

	public void f1() {
		gun_fire.SetActive (true);
	}

	public void f0() {
		gun_fire.SetActive (false);
	}

}
