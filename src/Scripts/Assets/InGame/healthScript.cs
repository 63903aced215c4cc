/*
 * Drives one unit's portrait button: it finds the unit whose name matches unitName, then each
 * frame mirrors its health into a scrollbar and updates the respawn counter, damage label and move
 * and attack icons. The button is disabled while the unit's health is at or below zero. The search
 * repeats every frame until a match is found and sets saved.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class healthScript : MonoBehaviour {

	public GameObject[] units;
	public GameObject saveUnit;
	public string unitName;
	public float health;
	public float maxHealth;
	public Scrollbar healthBar;
	public bool saved;
	public List<Sprite> numbers;
	public Image attackIcon;
	public Image moveIcon;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(!saved){
		GameObject[] foundUnits = GameObject.FindGameObjectsWithTag("Unit");
		
		
		foreach(GameObject unit in foundUnits){
			// The loop does not stop at a match, so with duplicate names the last unit found is
			// kept.
			if(unit.GetComponent<unitDetails>().name == unitName){
				
				saveUnit = unit;
				saved = true;
			}
		}}

		if(saved){
			// If the unit object is gone, health and maxHealth keep their last values.
			if(saveUnit){
			health = saveUnit.GetComponent<unitDetails>().health;
			maxHealth =saveUnit.GetComponent<unitDetails>().maxHealth;
			}

			if(health<=0){
				// The scrollbar size is the health fraction, for example 25 of 100 gives 0.25.
				healthBar.size = health/maxHealth;
				GetComponent<Button>().interactable = false;
			}else{healthBar.size = health/maxHealth;
				GetComponent<Button>().interactable = true;
				// The highlight override is refreshed only while the unit is alive.
				checkSpriteState();}
			checkCounter();
			checkAttack();
			checkIcons();
		}

	}

	void checkSpriteState(){

		// A selected unit shows the button's highlighted sprite; clearing the override returns the
		// normal sprite.
		if(saveUnit.GetComponent<unitMovement>().selected){

			GetComponent<Button>().image.overrideSprite = GetComponent<Button>().spriteState.highlightedSprite;
		}else{
			GetComponent<Button>().image.overrideSprite = null;
		}
		
	}

	void checkCounter(){


		Image[] images = this.GetComponentsInChildren<Image>();

		foreach(Image image in images){
			// GetComponentsInChildren also returns this object's own Image, so the tag filter
			// picks out the counter image.
			if(image.tag=="respawnCounter"){
				if(saveUnit.GetComponent<unitDetails>().deathTimer>0){
					image.enabled = true;
					// The death timer indexes numbers directly, so the list needs an entry for
					// every timer value that can occur.
					image.sprite = numbers[saveUnit.GetComponent<unitDetails>().deathTimer];

					// The death tooltip is triggered only once, and only for the local player's
					// units; the flag on tooltipManager stops repeats.
					if(saveUnit.GetComponent<unitDetails>().player==GameObject.Find("gameManager").GetComponent<gameManagerScript>().playerNo && !GameObject.Find("gameManager").GetComponent<tooltipManager>().death){
						StartCoroutine(GameObject.Find("gameManager").GetComponent<tooltipManager>().markEvent("death", image.transform.gameObject));
						GameObject.Find("gameManager").GetComponent<tooltipManager>().death = true;}
				}else{
					image.enabled = false;
				}
			}
		}



	}
	void checkAttack(){
		this.GetComponentInChildren<Text>().text = saveUnit.GetComponent<unitDetails>().normalDamage+"";
	}

	void checkIcons(){

		// Icons show only on the owner's turn and while the unit is alive; each icon hides once
		// that action has been used.
		if(GameObject.Find("gameManager").GetComponent<gameManagerScript>().playerTurn == saveUnit.GetComponent<unitDetails>().player && saveUnit.GetComponent<unitDetails>().health>0){
			if(!saveUnit.GetComponent<unitDetails>().hasAttacked){
				attackIcon.enabled = true;
			}else{
				attackIcon.enabled = false;}
			if(!saveUnit.GetComponent<unitMovement>().moved){
				
				moveIcon.enabled = true;
			}else{
				
				moveIcon.enabled = false;;}
		}else{
			attackIcon.enabled = false;
			moveIcon.enabled = false;
		}
	}
}
