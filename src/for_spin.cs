/*
 * Spins the spinner image about its facing axis at 90 degrees a second, so one full turn takes
 * four seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class for_spin : MonoBehaviour {

	[SerializeField]
	private RawImage mUISpinner;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		// Rotates the spinner each frame
		mUISpinner.rectTransform.Rotate(Vector3.forward, 90.0f * Time.deltaTime);
	}
}
