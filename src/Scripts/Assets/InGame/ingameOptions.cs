using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;
public class ingameOptions : MonoBehaviour {

	public float quality;
	public GameObject qualitySlider;
	public GameObject audioSlider;
	public GameObject windowToggle;
	public GameObject tipToggle;
	public GameObject resPanel;
	gameOptions options;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}




}
