/*
 * Loads the scene named by s_name whenever load_last is invoked.
 */
using UnityEngine;

public class load_scene_last : MonoBehaviour {
	public string s_name;

	public void load_last(){
		Application.LoadLevel(s_name);
	}
}
