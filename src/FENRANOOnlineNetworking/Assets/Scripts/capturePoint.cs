/*
 * Runs one capture point: it tracks the unit on the tile beneath it and changes owner when a unit
 * sent to this tile enters its trigger. On capture it adjusts both players' morale and offers an
 * upgrade. The chosen upgrade is broadcast through boolSync, which turns the point into a siege,
 * healing, boost or slow tower on every client. While an upgrade is pending, Update holds
 * dontTouch true so tile clicks are blocked. The coroutines at the end play the capture effects:
 * particles with a camera shake, the card-draw text and a morale icon flying to its bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class capturePoint : MonoBehaviour {
	/// <summary>
	/// Player number of the owner; a unit of player 1 or 2 captures the point whenever this differs
	/// from its own player.
	/// </summary>
	public int ownedBy;
	public bool upgradeable;
	public bool occupied;

	public bool siege;
	public bool healing;
	public bool boost;
	public bool slow;

	public Texture siegeTexture, healingTexture, spawnTexture, slowTexture;
	public GameObject gameManager;
	guiManager thisGUI;

	public int playerNo, playerTurn;

	public Vector3 worldPosition = Vector3.zero;

	public GameObject tileLocation;
	public GameObject currentOccupant;
	public GameObject siegeTowerObject;
	public GameObject healingTowerObjectL;
	public GameObject healingTowerObjectF;
	public GameObject boostTowerObject;
	public GameObject thisSiegeTower;
	public GameObject thisHealingTower;
	public GameObject thisBoostTower;
	public GameObject spawnParticle;
	public GameObject moraleBump;
	public GameObject cardDrawParticle;
	public AudioClip trumpetSound;
	public AudioClip fallSound;
	
	void Start () {
		worldPosition = transform.position;
		thisGUI = GameObject.Find("guiManager").GetComponent<guiManager>();
		// The tile under the point is found by name from its world x and z, so a point at
		// (6,0.03,7) uses "(6,7)". The point must stand on whole-number coordinates for the name
		// to match.
		tileLocation = GameObject.Find("("+worldPosition.x+","+worldPosition.z+")");

		// Starting the animation at a random normalised time keeps several points from moving in
		// step.
		GetComponentInChildren<Animator>().Play("Take 001", -1, Random.Range(0.0f, 1.0f));
	}
	
	// Update is called once per frame
	void Update () {
		// The game manager and both player numbers are refreshed every frame, so the methods below
		// see the current turn.
		gameManager = GameObject.Find("gameManager");
		playerNo = gameManager.GetComponent<gameManagerScript>().playerNo;
		playerTurn = gameManager.GetComponent<gameManagerScript>().playerTurn;

		// Occupancy mirrors the tile's holding. When the tile empties, the previous occupant loses
		// its siege tower flag before the reference is dropped.
		if(tileLocation.GetComponent<TileScript>().holding){
			occupied = true;
			currentOccupant = tileLocation.GetComponent<TileScript>().holding;
		}
		else{
			occupied = false;
			if(currentOccupant){
				currentOccupant.GetComponent<unitDetails>().occupyingSiegeTower = false;
			}
			currentOccupant = null;
		}
		// At most one tower effect runs per frame: siege first, then boost or slow only when
		// neither siege nor healing is set. Healing is not applied here; healingTower is public
		// and must be called explicitly.
		if(siege){
			siegeTower();
		}
		else if(!healing){
			if(boost){
				boostTower();
			}
			else if(slow){
				slowTower();
			}
		}
		// Keeps dontTouch true every frame until boolSync clears upgradeable.
		if(upgradeable){
			gameManager.GetComponent<gameManagerScript>().dontTouch = true;
		}

	}

	void siegeTower(){
		// The occupant counts as manning the siege tower only during its owner's turn.
		if(occupied && ownedBy == playerTurn){
			if(currentOccupant){
				currentOccupant.GetComponent<unitDetails>().occupyingSiegeTower = true;
			}
		}
		else{
			if(currentOccupant){
				currentOccupant.GetComponent<unitDetails>().occupyingSiegeTower = false;
			}
		}
	}

	public void healingTower(){
		if(occupied){
			int healing = 10;
			unitDetails cachedUnit = tileLocation.GetComponent<TileScript>().holding.GetComponent<unitDetails>();

			// Heals 10, capped at maxHealth. With maxHealth 100, health 85 becomes 95, while 95 is
			// not below 90 and so becomes 100.
			if(cachedUnit.health < cachedUnit.maxHealth - healing){
				cachedUnit.health += healing;
			}
			else{
				cachedUnit.health = cachedUnit.maxHealth;
			}
			if(playerNo == playerTurn){
				Debug.Log("Healed by Healing Tower");
			}
			
			StartCoroutine(GameObject.Find("guiManager").GetComponent<guiManager>().showHealDamage(2.5f,gameObject,"heal",10));
		}
	}

	void boostTower(){
	}

	void slowTower(){
	}

	void OnTriggerEnter(Collider trigger){
		if(trigger.tag == "Unit"){
			// Capture requires the unit's destination to be this point's tile, so a unit merely
			// passing through the trigger does not take it.
			if(trigger.GetComponent<unitMovement>().player == 1 && ownedBy != 1 && trigger.GetComponent<unitMovement>().destinationTile == GameObject.Find("("+worldPosition.x+","+worldPosition.z+")") ){
				// Taking a point from the opponent costs them one morale. Each client applies the
				// change to myMorale or theirMorale according to its own playerNo, and the losing
				// side's client shows the point-lost marker.
				if(ownedBy == 2){
					if(playerNo == 1){
						gameManager.GetComponent<gameManagerScript>().theirMorale -= 1;
						Debug.Log("Stolen Tower at: "+trigger.GetComponent<unitMovement>().destinationTile.name);
					}
					else{
						gameManager.GetComponent<gameManagerScript>().myMorale -=1;
						StartCoroutine(gameManager.GetComponent<tooltipManager>().markEvent("point_lost",gameObject));
						StartCoroutine(GameObject.Find("moraleRed").GetComponent<moraleGUI>().leveldownText(3.5f,GameObject.Find("moraleRed"), -45, 95));

					}
				}
				// The capturer gains one morale; on the capturer's own client it also draws a card
				// and shows the level-up text.
				ownedBy = 1;
				if(playerNo == 1){
					gameManager.GetComponent<gameManagerScript>().myMorale +=1;
					StartCoroutine(drawCardText(2.5f));
					StartCoroutine(GameObject.Find("moraleBlue").GetComponent<moraleGUI>().levelupText(3.5f,GameObject.Find("moraleBlue"), 45, 95));

				}
				else{
					gameManager.GetComponent<gameManagerScript>().theirMorale +=1;
				}

				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().selectedPos = transform.position;
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().movingToSelected = true;
				// Any tower from the previous owner is removed before the upgrade choice is shown;
				// setting upgradeable then locks input through Update.
				eraseUpgrade();
				thisGUI.showUpgrades(gameObject);
				upgradeable = true;
	
			}
			else if(trigger.GetComponent<unitMovement>().player == 2 &&ownedBy != 2 && trigger.GetComponent<unitMovement>().destinationTile == GameObject.Find("("+worldPosition.x+","+worldPosition.z+")") ){
				if(ownedBy == 1){
					if(playerNo == 2){
						gameManager.GetComponent<gameManagerScript>().theirMorale -= 1;
						Debug.Log("Stolen Tower at: "+trigger.GetComponent<unitMovement>().destinationTile.name);
					}
					else{
						gameManager.GetComponent<gameManagerScript>().myMorale -=1;
						StartCoroutine(gameManager.GetComponent<tooltipManager>().markEvent("point_lost",gameObject));
						StartCoroutine(GameObject.Find("moraleBlue").GetComponent<moraleGUI>().leveldownText(3.5f,GameObject.Find("moraleBlue"), 45, 95));

					}
				}
				ownedBy = 2;
				if(playerNo == 2){
					gameManager.GetComponent<gameManagerScript>().myMorale +=1;
					StartCoroutine(drawCardText(2.5f));
					StartCoroutine(GameObject.Find("moraleRed").GetComponent<moraleGUI>().levelupText(3.5f,GameObject.Find("moraleRed"), -45, 95));

				}
				else{
					gameManager.GetComponent<gameManagerScript>().theirMorale +=1;
				}
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().selectedPos = transform.position;
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().movingToSelected = true;
				eraseUpgrade();
				thisGUI.showUpgrades(gameObject);
				upgradeable = true;
			}
		}
	}

	public void upgrade(string type){
		// AllViaServer routes the call through the server even for the sender, so every client
		// runs boolSync in the same order.
		GetComponent<PhotonView>().RPC("boolSync",PhotonTargets.AllViaServer, type, true);
		
	}
	[PunRPC]
	void boolSync(string type, bool sync){
		// Runs on every client: it releases input, plays the trumpet and hides the point's own
		// meshes before the tower model is placed.
		upgradeable = false;
		gameManager.GetComponent<gameManagerScript>().dontTouch = false;
		audio.PlayOneShot(trumpetSound);
		Component[] rend = GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer r in rend){
			r.enabled = false;
		}

		Component[] rend2 = GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer r2 in rend2){
			r2.enabled = false;
		}


		if (type == "siege"){
			siege = sync;
			// Towers are created with local Instantiate calls, so each client builds its own copy
			// from this RPC.
			thisSiegeTower = Instantiate(siegeTowerObject, new Vector3(transform.position.x,transform.position.y-0.5f,transform.position.z), Quaternion.identity) as GameObject;
			StartCoroutine(createParticle(spawnParticle, transform.position,0.25f));
			if(playerNo == 1){
				StartCoroutine(gameManager.GetComponent<tooltipManager>().markEvent("cannon_tower",gameObject));
			}
		}	
		if (type == "healing"){
			healing = sync;
			// The healing tower model depends on whose turn it is when the RPC arrives: the L
			// variant on player 1's turn, the F variant otherwise.
			if(playerTurn == 1){
					thisHealingTower = Instantiate(healingTowerObjectL, transform.position, Quaternion.identity) as GameObject;
					if(playerNo == 2){
						StartCoroutine(gameManager.GetComponent<tooltipManager>().markEvent("point_taken",gameObject));
					}

			}
			else{
				thisHealingTower = Instantiate(healingTowerObjectF, transform.position, Quaternion.identity) as GameObject;
				if(playerNo == 1){
					StartCoroutine(gameManager.GetComponent<tooltipManager>().markEvent("point_taken",gameObject));
				}
			}	
			thisHealingTower.transform.eulerAngles = new Vector3(0f, 90f, 0f);
			StartCoroutine(createParticle(spawnParticle, transform.position,0.25f));
		}	
		if (type == "boost"){
			boost = sync;
			thisBoostTower = Instantiate(boostTowerObject, transform.position, Quaternion.identity) as GameObject;
			StartCoroutine(createParticle(spawnParticle, transform.position,0.25f));
			// Boost raises the range of the first object tagged SiegeEngine by one. eraseUpgrade
			// subtracts the same amount, but only when boost was set, so the two stay balanced.
			GameObject.FindGameObjectWithTag("SiegeEngine").GetComponent<siegeMoveScript>().movementRange +=1;
			GameObject.FindGameObjectWithTag("SiegeEngine").GetComponent<siegeMoveScript>().originalRange +=1;
						
			if(playerNo == 2){
				StartCoroutine(gameManager.GetComponent<tooltipManager>().markEvent("workshop_tower",gameObject));
			}
		}
		if (type == "slow"){
			slow = sync;
		}
	}



	/// <summary>
	/// Resets every upgrade flag and destroys the tower objects, so a recaptured point starts bare.
	/// </summary>
	void eraseUpgrade(){
		siege = false;
		Destroy(thisSiegeTower);
		healing = false;
		Destroy(thisHealingTower);
		if(boost){
			GameObject.FindGameObjectWithTag("SiegeEngine").GetComponent<siegeMoveScript>().movementRange -=1;
			GameObject.FindGameObjectWithTag("SiegeEngine").GetComponent<siegeMoveScript>().originalRange -=1;
			Destroy(thisBoostTower);
			boost = false;
		}		
		slow = false;
		
	}

	IEnumerator createParticle(GameObject effect, Vector3 position,float delayTime){
		yield return new WaitForSeconds(delayTime);
		// After the delay, the camera shakes and an effect object taken from CFX_SpawnSystem is
		// moved to the given position.
		StartCoroutine(Camera.main.GetComponent<CameraScript>().Shake(.5f,.05f));
		GameObject particleEffect = CFX_SpawnSystem.GetNextObject(effect, true);
		particleEffect.transform.position = position;
	}

	IEnumerator drawCardText(float duration){
		// The text follows this point 125 units above it. The second child's particles play 0.2 s
		// after it moves in, and it moves out after duration: about 2.7 s in total for the 2.5 s
		// used on capture.
		StartCoroutine(GameObject.Find("cardManager").GetComponent<cardManager>().drawCardv2());
		thisGUI.drawCardText.GetComponent<followObject>().worldAttach = true;
		thisGUI.drawCardText.GetComponent<followObject>().targetAttachment = gameObject;
		thisGUI.drawCardText.GetComponent<followObject>().yOffset = 125;
		thisGUI.drawCardText.MoveIn(eGUIMove.SelfAndChildren);
		yield return new WaitForSeconds(0.2f);
		thisGUI.drawCardText.transform.GetChild(1).GetComponent<ParticleSystem>().Play();

		yield return new WaitForSeconds(duration);

		thisGUI.drawCardText.MoveOut(eGUIMove.SelfAndChildren);

	}

	public IEnumerator bumpMorale(float duration){
		GameObject moraleObject = Instantiate(moraleBump, transform.position, Quaternion.identity) as GameObject;
		moraleObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
		moraleObject.GetComponent<followObject>().worldAttach = true;
		moraleObject.GetComponent<followObject>().targetAttachment = gameObject;
		moraleObject.GetComponent<followObject>().yOffset = 125;
		moraleObject.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);


		yield return new WaitForSeconds(duration);
		yield return new WaitForSeconds(0.1f);
		// After duration plus 0.1 s, the icon stops following the point and is pulled toward the
		// owner's morale bar: blue for player 1, red otherwise.
		moraleObject.GetComponent<followObject>().enabled = false;
		float elapsedTime = 0.0f;
		float moveTime = 1.2f;
		while(elapsedTime < moveTime){
			Vector3 screenPoint;
			Vector3 thisPos;
			Vector3 endPos;
			if(ownedBy == 1){
				screenPoint = Camera.main.WorldToScreenPoint(GameObject.Find("moraleBlue").transform.position);
				// The bar's screen position is turned back into a world point 3 units in front of
				// the camera. It is recomputed every frame, so camera movement is followed.
				thisPos = new Vector3(screenPoint.x, screenPoint.y, 3f);
				endPos = Camera.main.ScreenToWorldPoint(thisPos);
			}
			else{
				screenPoint = Camera.main.WorldToScreenPoint(GameObject.Find("moraleRed").transform.position);
				thisPos = new Vector3(screenPoint.x, screenPoint.y, 3f);
				endPos = Camera.main.ScreenToWorldPoint(thisPos);
			}
			// The lerp factor rises from 0 to 1 over 1.2 s, so the icon closes in faster as time
			// passes. Afterwards it is moved out and destroyed one second later.
			moraleObject.transform.position = Vector3.Lerp(moraleObject.transform.position,endPos,(elapsedTime / moveTime));
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		moraleObject.GetComponent<GEAnim>().MoveOut(eGUIMove.SelfAndChildren);

		Destroy(moraleObject, 1.0f);

	}
}
