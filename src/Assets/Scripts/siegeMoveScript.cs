/*
 * Drives a siege engine that holds two path tiles, the one under it and the one behind it. A click
 * by player 1 on their turn sends moveSiege to all clients. Each client then advances the engine
 * up to movementRange siege tiles, stopping at any held tile and damaging a Town there. It then
 * resets the per-move flags and range and glides along the path. Health reaching 0 sets the winner
 * to 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class siegeMoveScript : MonoBehaviour {
	public int health;
	public int maxHealth;
	public int movementRange;
	public int originalRange;
	public int damage;
	public GameObject myBoostParticle;

	//the engine stands on two tiles of the path, both hold it
	public GameObject currentTile;
	public GameObject previousTile;

	public bool moved;
	public bool roadBlock;
	public bool greased;
	public bool barbed;
	public bool everAfter;

	GameObject gameManager;

	void Start () {
		gameManager = GameObject.Find("gameManager");
		// The starting values count as full health and base range; the scene sets 200 and 3.
		maxHealth = health;
		originalRange = movementRange;
		findTiles();
		GameObject.Find("healthBarManager").GetComponent<healthBarManager>().healthBars.Add(this.GetComponent<healthBar>());
	}
	
	// Update is called once per frame
	void Update () {
		// Retries every frame until both tiles are found.
		if(!currentTile){
			findTiles();
		}
	}

	//the tile under the engine and the one behind it (the board may be made after this Start)
	void findTiles(){
		currentTile = findTile(transform.position);
		// One unit behind the engine. At (7,0.5,1) facing +z, this finds "(7,0)", while the
		// current tile is "(7,1)".
		previousTile = findTile(transform.position + transform.rotation * Vector3.back);
		if(currentTile && previousTile){
			currentTile.GetComponent<TileScript>().holding = gameObject;
			previousTile.GetComponent<TileScript>().holding = gameObject;
		}
		else{
			// Clearing currentTile means Update tries again and OnMouseDown refuses to move.
			currentTile = null;
		}
	}

	void OnMouseDown(){
		gameManagerScript gm = gameManager.GetComponent<gameManagerScript>();
		if(gm.playerNo == 1 && gm.playerTurn == 1 && !moved && !everAfter && !gm.dontTouch && movementRange > 0 && currentTile){
			GetComponent<PhotonView>().RPC("moveSiege", PhotonTargets.All);
		}
	}

	[PunRPC]
	void moveSiege(){
		moved = true;
		List<Vector3> path = new List<Vector3>();
		// Each step frees the old rear tile and shifts the pair forward. The loop stops when there
		// is no next tile or the next tile is held; a Town there takes damage once and the engine
		// does not advance.
		for(int i = 0; i < movementRange; i++){
			GameObject next = nextTile();
			if(!next){
				break;
			}
			GameObject blocker = next.GetComponent<TileScript>().holding;
			if(blocker){
				if(blocker.tag == "Town"){
					blocker.GetComponent<townScript>().takeDamage(damage);
				}
				break;
			}
			previousTile.GetComponent<TileScript>().holding = null;
			previousTile = currentTile;
			currentTile = next;
			currentTile.GetComponent<TileScript>().holding = gameObject;
			path.Add(new Vector3(next.transform.position.x, transform.position.y, next.transform.position.z));
		}
		// Any change to movementRange lasts for one move only.
		movementRange = originalRange;
		roadBlock = false;
		greased = false;
		barbed = false;
		myBoostParticle.SetActive(false);
		StartCoroutine(glide(path));
	}

	//the next siege tile ahead, never back onto previousTile
	GameObject nextTile(){
		Vector3 p = currentTile.transform.position;
		GameObject[] neighbours = {findTile(p + new Vector3(1, 0, 0)), findTile(p + new Vector3(-1, 0, 0)), findTile(p + new Vector3(0, 0, 1)), findTile(p + new Vector3(0, 0, -1))};
		foreach(GameObject tile in neighbours){
			// Checks +x, -x, +z, -z in that order and takes the first siege tile that is not the
			// rear tile.
			if(tile && tile != previousTile && tile.GetComponent<TileScript>().siegeTile){
				return tile;
			}
		}
		return null;
	}

	IEnumerator glide(List<Vector3> path){
		foreach(Vector3 point in path){
			Vector3 from = transform.position;
			transform.rotation = Quaternion.LookRotation(point - from);
			// Each tile step takes about a third of a second.
			for(float t = 0; t < 1; t += Time.deltaTime * 3){
				transform.position = Vector3.Lerp(from, point, t);
				yield return null;
			}
			transform.position = point;
		}
	}

	public void takeDamage(int amount){
		health -= amount;
		if(health <= 0){
			health = 0;
			gameManager.GetComponent<gameManagerScript>().winner = 2;
		}
	}

	GameObject findTile(Vector3 position){
		// Tiles are found by the name "(x,z)" with rounded coordinates, so (6.6, 0.5, 1.2) looks
		// up "(7,1)".
		return GameObject.Find("(" + Mathf.RoundToInt(position.x) + "," + Mathf.RoundToInt(position.z) + ")");
	}
}
