/*
 * Hides one prop at start, then shows or hides it when dj_show or dj_hide is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class daoju_ctl : MonoBehaviour {

	public GameObject DaoJu;

	// Use this for initialization
	void Start () {
		DaoJu.SetActive (false);
	}
	
	public void dj_show () {
		DaoJu.SetActive (true);
	}

	public void dj_hide () {
		DaoJu.SetActive (false);
	}
}
