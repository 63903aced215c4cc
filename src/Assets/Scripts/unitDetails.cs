/*
 * Holds a unit's stats and card flags and applies the flags each frame. One-shot flags are cleared
 * as they take effect. Bargain swaps in its damage and maximum health while set and removes them
 * when cleared. Gleipnir is copied to unitMovement. Start must run first, because Update uses the
 * gameManager it finds.
 */
using UnityEngine;

public class unitDetails : MonoBehaviour {
	public new string name;
	public int player;
	public int health;
	public int maxHealth;
	public int normalDamage;
	public int heavyDamage;
	public int punch;
	public int deathIncrement;
	/// <summary>
	/// -1 means no countdown. Update respawns the unit in the frame this equals 0, and respawn sets
	/// it back to -1.
	/// </summary>
	public int deathTimer = -1;

	public bool attacking, defending, moving, hasAttacked, grey;
	public bool occupyingSiegeTower;

	//card effects, flagged by cardManager.boolUpdate and applied here
	public bool medic, porridge, hotPorridge, coldPorridge;
	public bool apple, gleipnir, sharpen, bargain, witchCurse, ragnarok;
	public int appleTimer = -1, gleipnirTimer = -1, sharpenTimer = -1, bargainTimer = -1, witchCurseTimer = -1;
	public int bargainDamage, bargainHealth, ragOriginalHealth;

	public GameObject gameManager;

	/// <summary>
	/// Set while the bargain stats are in force, so they are applied once and undone once.
	/// </summary>
	bool bargained;
	int bargainDamageBonus, bargainHealthBonus;

	void Start () {
		gameManager = GameObject.Find("gameManager");
		GameObject.Find("healthBarManager").GetComponent<healthBarManager>().healthBars.Add(this.GetComponent<healthBar>());
	}
	
	// Update is called once per frame
	void Update () {
		gameManagerScript gm = gameManager.GetComponent<gameManagerScript>();

		if(medic){
			medic = false;
			// heal ignores an amount of 0, so a unit at full health shows no heal text.
			heal(maxHealth - health);
		}
		if(porridge){
			porridge = false;
			// Heals at most 10 and never above the maximum: at 25/30 health the unit heals 5.
			heal(Mathf.Min(10, maxHealth - health));
		}
		if(hotPorridge){
			hotPorridge = false;
			GetComponent<combatScript>().hot = true;
		}
		if(coldPorridge){
			coldPorridge = false;
			GetComponent<combatScript>().hot = false;
		}

		//Sea Witch's Bargain: fight with bargainDamage and bargainHealth as maximum until it ends
		if(bargain && !bargained){
			bargained = true;
			// The bonus is stored as a difference and subtracted later. For example, normalDamage
			// 5 with bargainDamage 12 gives a bonus of 7, so damage is 12 during the bargain and
			// 12 - 7 = 5 after it.
			bargainDamageBonus = bargainDamage - normalDamage;
			bargainHealthBonus = bargainHealth - maxHealth;
			normalDamage = bargainDamage;
			maxHealth = bargainHealth;
		}
		else if(!bargain && bargained){
			bargained = false;
			normalDamage -= bargainDamageBonus;
			maxHealth -= bargainHealthBonus;
			// Lowering the maximum can leave health above it, so health is clamped.
			if(health > maxHealth){
				health = maxHealth;
			}
		}

		GetComponent<unitMovement>().gleipnir = gleipnir;

		if(deathTimer == 0){
			respawn(gm);
		}

		// Greys the unit only during its own player's turn, once it has both attacked and moved.
		// Nothing here turns grey back off.
		if(!grey && player == gm.playerTurn && hasAttacked && GetComponent<unitMovement>().moved){
			grey = true;
			foreach(Renderer rend in GetComponentsInChildren<Renderer>()){
				rend.material.color = new Color(0.5f, 0.5f, 0.5f);
			}
		}
	}

	public void attack(){
		attacking = true;
	}

	public void move(){
		moving = true;
	}

	void heal(int amount){
		if(amount > 0){
			health += amount;
			StartCoroutine(GameObject.Find("guiManager").GetComponent<guiManager>().showHealDamage(2.5f, gameObject, "heal", amount));
		}
	}

	void respawn(gameManagerScript gm){
		Vector3 pos = GetComponent<respawnScript>().respawnPos();
		// Tiles are found by name. A respawn position of (3, 0, 5) looks up "(3,5)".
		GameObject tile = GameObject.Find("(" + pos.x + "," + pos.z + ")");
		transform.position = new Vector3(pos.x, transform.position.y, pos.z);
		health = maxHealth;
		deathTimer = -1;
		tile.GetComponent<TileScript>().holding = gameObject;
		GetComponent<unitMovement>().currentTile = tile;
		GetComponent<unitMovement>().destinationTile = tile;

		// The respawn tooltip is shown only once, and only for the local player's units.
		if(player == gm.playerNo && !gameManager.GetComponent<tooltipManager>().respawn){
			StartCoroutine(gameManager.GetComponent<tooltipManager>().markEvent("respawn", gameObject));
			gameManager.GetComponent<tooltipManager>().respawn = true;
		}
	}
}
