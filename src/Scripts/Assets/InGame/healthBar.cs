/*
 * Draws a floating health bar for a siege engine, a town or a unit, chosen by the object's tag.
 * Start creates the bar prefab on the health canvas, caches the matching stats component and tints
 * the fill image. FixedUpdate then reads health from that cached component, updates the label,
 * eases the fill toward the new value and keeps the bar above the object on screen. Start and
 * FixedUpdate must test the same tags, because FixedUpdate reads only the component that Start
 * cached for that tag.
 */
using UnityEngine;
using UnityEngine.UI;
public class healthBar : MonoBehaviour {

	public GameObject barObject;

	public float posX;

	public Vector3 screenPoint;

	public Vector3 barPosition;

	public GameObject healthBarObject;

	Transform healthText;

	unitDetails unitStats;

	siegeMoveScript siegeStats;

	townScript townStats;

	float health;

	float maxHealth;

	public bool visible;

	/// <summary>
	/// Fill tint for siege engines and for units whose player is 1.
	/// </summary>
	public Color32 legendColour = new Color32(23,166,255,255);
	/// <summary>
	/// Fill tint for towns and for units of any player other than 1.
	/// </summary>
	public Color32 fairyColour = new Color32(255,89,23,255);
	// Use this for initialization
	void Start () {

		//Instantiates prefab onto canvas
		healthBarObject = Instantiate(barObject,transform.position,Quaternion.identity)as GameObject;
		// Passing false keeps the prefab's local layout rather than its world position, so it sits
		// on the canvas as designed.
		healthBarObject.transform.SetParent(GameObject.FindGameObjectWithTag("healthCanvas").transform,false);
		// The prefab's child 1 holds the health text, and the fill image is child 0 of child 0.
		healthText = healthBarObject.transform.GetChild(1);

		//Check if town or siege engine or unit
		if(this.transform.tag=="SiegeEngine"){
			siegeStats = this.transform.GetComponent<siegeMoveScript>();
			healthBarObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = legendColour;
		}else if(this.transform.tag=="Town"){
			townStats= this.transform.GetComponent<townScript>();
			healthBarObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = fairyColour;
		}else{
			unitStats= this.transform.GetComponent<unitDetails>();
			if(unitStats.player==1){
				healthBarObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = legendColour;
			}else{
				healthBarObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = fairyColour;}
		}
		visible = true;
	}



	void FixedUpdate () {

		//check if town or siege engine or unit
		if(this.transform.tag=="SiegeEngine"){
			health = siegeStats.health;
			maxHealth = siegeStats.maxHealth;
		}else if(this.transform.tag=="Town"){
			health = townStats.health;
			maxHealth = townStats.maxHealth;
		}else{
			health = unitStats.health;
			maxHealth = unitStats.maxHealth;
		}


		healthText.transform.GetComponent<Text>().text = health+"/"+maxHealth;
		//calculate position
		posX = ((health *100)/ maxHealth) + -100;



		// Each fixed step covers a quarter of the remaining distance, so the fill slides toward
		// its target instead of jumping.
		healthBarObject.transform.GetChild(0).GetChild(0).transform.localPosition = Vector3.Lerp(healthBarObject.transform.GetChild(0).GetChild(0).transform.localPosition,new Vector3(posX,0,0),0.25f);

		//move toward unit
		if(visible){
			// The offset is applied in screen pixels, so it stays the same on screen whatever the
			// camera distance.
			screenPoint = Camera.main.WorldToScreenPoint(transform.position);
			//move it up ontop of unit
			if(this.transform.tag=="Town"){
				// Towns get a higher offset (65 px instead of 35) so the bar clears the taller
				// model; the z of 3 is the distance from the camera for the conversion back to
				// world space.
				barPosition = new Vector3(screenPoint.x, screenPoint.y+65, 3);
			}else{
				barPosition = new Vector3(screenPoint.x, screenPoint.y+35, 3);
			}

			healthBarObject.transform.position = Camera.main.ScreenToWorldPoint(barPosition);
		}else{
			// A hidden bar is parked at a fixed far-off point rather than disabled, so it comes
			// back on the next step once visible is set again.
			healthBarObject.transform.position = new Vector3(100,0.5f,100);
		}
	}

	public void SetHealthVisual(float healthNormalized){

		// Maps 0..1 onto -0.8..0.8 on this object's RectTransform while keeping its y and z; 0.5
		// gives 0, the centre.
		GetComponent<RectTransform>().localPosition = new Vector3((healthNormalized * 1.6f) - 0.8f, transform.localPosition.y, transform.localPosition.z);
	}

}
