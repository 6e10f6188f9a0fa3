/*
 * Waits loadingDelay seconds after the scene starts, then loads the scene that follows the current
 * one in build order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AsyncSceneLoader : MonoBehaviour {

    public float loadingDelay = 5.0f;
    
    void Start () {

        StartCoroutine (LoadNextSceneAfter (loadingDelay));

    }

    IEnumerator LoadNextSceneAfter (float seconds) {

        yield return new WaitForSeconds (seconds);

        SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
    }
}
