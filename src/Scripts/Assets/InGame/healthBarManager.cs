/*
 * Switches bars in the list between visible and hidden by setting each bar's visible flag, which
 * healthBar reads every fixed step. Once the list holds more than 13 bars, Update applies
 * showHealthBars once, which hides undamaged and destroyed towns.
 */
using UnityEngine;
using System.Collections.Generic;
public class healthBarManager : MonoBehaviour {

	public List<healthBar> healthBars;
	/// <summary>
	/// Set after the one-time showHealthBars call so that Update does not run it again.
	/// </summary>
	bool hiddenTowers;
	// Use this for initialization
	void Start () {
		hiddenTowers = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!hiddenTowers && healthBars.Count>13){
			showHealthBars();
			hiddenTowers = true;
		}
	}

	public void hideNonCombatBars(){

		//check if combat
		foreach(healthBar bar in healthBars){
			// Siege engines and towns are always hidden here; units stay visible only while
			// attacking or in combat.
			if(bar.transform.tag=="SiegeEngine" || bar.transform.tag=="Town"){
				bar.visible = false;
			}else if(bar.transform.tag =="Unit" && (!bar.gameObject.GetComponent<unitDetails>().attacking && !bar.gameObject.GetComponent<combatScript>().inCombat)){
				bar.visible = false;
			}else{
				//leave bar visible
			}
		}
	}

	public void showHealthBars(){
		//show all bars

		foreach(healthBar bar in healthBars){
			if(bar.transform.tag=="Town"){
				// A town's bar shows only while it is damaged but not destroyed: 0 < health <
				// maxHealth.
				if(bar.gameObject.GetComponent<townScript>().health>0 && bar.gameObject.GetComponent<townScript>().health<bar.gameObject.GetComponent<townScript>().maxHealth){
					bar.visible = true;
				}else{
					bar.visible= false;
				}
			}else{
				bar.visible = true;

			}
		}
	}
}
