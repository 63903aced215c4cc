using UnityEngine;

public class findPortrait : MonoBehaviour {
    public string unit;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
