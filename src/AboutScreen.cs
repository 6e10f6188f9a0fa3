/*
 * Runs the opening screen: a UI callback loads the loading scene by name, and the Escape key,
 * which Android's back button raises, quits the app.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AboutScreen : MonoBehaviour {


    //-----------------------------------------------------------------------
    // ACTIVATE AR
    //-----------------------------------------------------------------------
    public void OnStartAR () {

        // This scene name must be listed in the build settings, or the load fails.
        SceneManager.LoadScene ("Vuforia-2-Loading");
    }

    //-----------------------------------------------------------------------
    // QUIT APPLICATION IF BACK BUTTON IS PRESSED
    //-----------------------------------------------------------------------
    void Update () {

        // Quit the application
        if (Input.GetKeyUp (KeyCode.Escape)) {
            Application.Quit ();
        }
    }
}
