using UnityEngine;

public class gameOptions : MonoBehaviour {
    public float quality;
    public GameObject qualitySlider;
    public GameObject audioSlider;
    public GameObject windowToggle;
    public GameObject resPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
