using UnityEngine;

public class VodItemLoading : MonoBehaviour {

    private RectTransform m_RectTransform;

    // Use this for initialization
    void Start () {
        m_RectTransform = transform.GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update () {
        m_RectTransform.Rotate(Vector3.forward, 90.0f * Time.deltaTime);
    }
}
