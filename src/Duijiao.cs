/*
 * Sets the Vuforia camera to continuous autofocus once, when the component starts; Update does
 * nothing.
 */
using UnityEngine;
using Vuforia;

public class Duijiao : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    // Update is called once per frame
    void Update()
    {

    }

}
