/*
 * Scrolls two materials' main textures each physics step, adding each speed vector once per step
 * rather than per second.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

    public Material m1;
    public Material m2;
    public Vector2 speed1;
    public Vector2 speed2;
    // Use this for initialization
    void Start () {
    }

	void FixedUpdate () {
		Ani ();
	}

    void Ani()
    {
        m1.mainTextureOffset += speed1;
        m2.mainTextureOffset += speed2;

    }

}
