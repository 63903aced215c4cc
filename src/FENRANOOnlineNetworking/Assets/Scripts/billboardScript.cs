using UnityEngine;

public class billboardScript : MonoBehaviour {
	public Camera m_Camera;
	// Use this for initialization
	void Start () {
		m_Camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {

		transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back,
		                 m_Camera.transform.rotation * Vector3.up);

	}
}
