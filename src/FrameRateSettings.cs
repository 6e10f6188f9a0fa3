/*
 * Once Vuforia has started, sets the app's target frame rate to Vuforia's recommended rate, and
 * changes it only when the two differ.
 */
using UnityEngine;
using Vuforia;

public class FrameRateSettings : MonoBehaviour {

    void Start () {
        VuforiaARController.Instance.RegisterVuforiaStartedCallback (OnVuforiaStarted);
    }

    void OnVuforiaStarted () {
        int fps = VuforiaRenderer.Instance.GetRecommendedFps (VuforiaRenderer.FpsHint.NONE);

        if (Application.targetFrameRate != fps) {
            Debug.Log ("Setting frame rate to " + fps + "fps");
            Application.targetFrameRate = fps;
        }
    }
}
