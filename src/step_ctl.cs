/*
 * Places footsteps: sl and sr ask ARPaint_status for a step object at the left or right foot
 * transform, using that foot's material, and show the object when one is returned.
 */
using UnityEngine;
using UnityEngine.UI;

public class step_ctl : MonoBehaviour {

	[SerializeField]
	private GameObject uiMan;

	[SerializeField]
	private Material mat_r;

	[SerializeField]
	private Material mat_l;

	[SerializeField]
	private Transform t_l;

	[SerializeField]
	private Transform t_r;

	private GameObject obl = null;
	private GameObject obr = null;

	private GameObject obl_pre = null;
	private GameObject obr_pre = null;

	public void sl() {
		obl = uiMan.GetComponent<ARPaint_status> ().get_step_obj (t_l, mat_l);
		if (obl != null) {
			obl.SetActive (true);
		}
	}

	public void sr() {
		obr = uiMan.GetComponent<ARPaint_status> ().get_step_obj (t_r, mat_r);
		if (obr != null) {
			obr.SetActive (true);
		}
	}
}
