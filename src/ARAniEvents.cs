using UnityEngine;

public class ARAniEvents : MonoBehaviour {
	public GameObject water_fx;

	public void WaterEnd() {
		if (water_fx != null && water_fx.activeSelf) {
			water_fx.SetActive (false);
		}
	}
}
