/*
 * Moves a unit between named board tiles. Start makes the unit the holder of the tile under it.
 * Update marks the tiles it can reach while its owner is choosing a move. When destinationTile
 * differs from currentTile, Update slides the unit there, moves the tile's holding to the new tile
 * and marks the unit as moved.
 */
using UnityEngine;
using System.Collections.Generic;

public class unitMovement : MonoBehaviour {
	public int player;
	public int movementRange;
	public AudioClip selectSound;

	public bool selected;
	public bool moved;
	public bool order;

	public bool gleipnir;
	public bool glassSlipper;
	public int glassTimer = -1;
	public bool evacuate;
	public int evacuateTimer = -1;

	public Vector2 gridPosition = Vector2.zero;
	public GameObject currentTile;
	public GameObject destinationTile;

	GameObject gameManager;
	List<GameObject> markedTiles = new List<GameObject>();
	Vector3 moveFrom;
	/// <summary>
	/// -1 means no move is in progress. Otherwise this is the move's progress, from 0 to 1.
	/// </summary>
	float moveTime = -1;

	void Start () {
		gameManager = GameObject.Find("gameManager");
		player = GetComponent<unitDetails>().player;
		currentTile = findTile(transform.position);
		currentTile.GetComponent<TileScript>().holding = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		gridPosition.x = transform.position.x;
		gridPosition.y = transform.position.z;
		gameManagerScript gm = gameManager.GetComponent<gameManagerScript>();

		bool travelling = destinationTile != null && destinationTile != currentTile;
		// Runs every frame. Marking is off while the unit travels, and markTiles returns at once
		// when there is nothing to mark or clear.
		markTiles(!travelling && player == gm.playerNo && ((selected && GetComponent<unitDetails>().moving && !moved) || order));

		//destinationTile is set on every client by TileScript's setDestination RPC
		if(travelling){
			Vector3 target = new Vector3(destinationTile.transform.position.x, transform.position.y, destinationTile.transform.position.z);
			// On the first frame of a move, this records the start point and turns the unit to
			// face the target.
			if(moveTime < 0){
				moveFrom = transform.position;
				moveTime = 0;
				transform.rotation = Quaternion.LookRotation(target - moveFrom);
			}
			// Doubling makes a move take half a second; at 60 frames per second that is about 30
			// frames.
			moveTime += Time.deltaTime * 2;
			transform.position = Vector3.Lerp(moveFrom, target, moveTime);
			if(moveTime >= 1){
				transform.position = target;
				moveTime = -1;
				// The old tile is cleared only if it still holds this unit, so another unit's
				// claim on it is kept.
				if(currentTile.GetComponent<TileScript>().holding == gameObject){
					currentTile.GetComponent<TileScript>().holding = null;
				}
				destinationTile.GetComponent<TileScript>().holding = gameObject;
				currentTile = destinationTile;
				moved = true;
				selected = false;
				GetComponent<unitDetails>().moving = false;
				if(order){
					order = false;
					gm.order = false;
				}
			}
		}
	}

	//portrait buttons: select this unit and show its options
	public void projectUnit(){
		gameManagerScript gm = GameObject.Find("gameManager").GetComponent<gameManagerScript>();
		// Ignores the request for another player's unit, outside the local player's turn, while
		// dontTouch is set, or for a dead unit.
		if(player != gm.playerNo || gm.playerTurn != gm.playerNo || gm.dontTouch || GetComponent<unitDetails>().health <= 0){
			return;
		}
		// Clears the selection and modes of all this player's units, so only one unit is selected.
		foreach(GameObject unit in GameObject.FindGameObjectsWithTag("Unit")){
			if(unit.GetComponent<unitDetails>().player == player){
				unit.GetComponent<unitMovement>().selected = false;
				unit.GetComponent<unitDetails>().moving = false;
				unit.GetComponent<unitDetails>().attacking = false;
			}
		}
		selected = true;
		GameObject.Find("guiManager").GetComponent<guiManager>().displaySelectedOptions(gameObject, false);
		GameObject.Find("Main Camera").GetComponent<CameraScript>().selectedPos = transform.position;
		GameObject.Find("Main Camera").GetComponent<CameraScript>().movingToSelected = true;
	}

	//marks the free tiles within range as validMove, clears the ones no longer reachable
	void markTiles(bool marking){
		if(!marking && markedTiles.Count == 0){
			return;
		}
		List<GameObject> found = new List<GameObject>();
		if(marking){
			int range = movementRange;
			if(glassSlipper){
				// Gleipnir overrides evacuate, which overrides the glass slipper. A range of 3
				// becomes 5 with the slipper, but 0 under gleipnir, which marks nothing.
				range += 2;
			}
			if(evacuate){
				range = 1000;
			}
			if(gleipnir){
				range = 0;
			}
			List<GameObject> frontier = new List<GameObject>();
			frontier.Add(currentTile);
			// Breadth-first search: each pass reaches tiles one step further, and found stops a
			// tile from being added twice. Paths cannot pass through occupied or obstacle tiles,
			// and a range of 1000 ends once no new tiles are found.
			for(int step = 0; step < range && frontier.Count > 0; step++){
				List<GameObject> next = new List<GameObject>();
				foreach(GameObject tile in frontier){
					Vector3 p = tile.transform.position;
					GameObject[] neighbours = {findTile(p + new Vector3(1, 0, 0)), findTile(p + new Vector3(-1, 0, 0)), findTile(p + new Vector3(0, 0, 1)), findTile(p + new Vector3(0, 0, -1))};
					foreach(GameObject n in neighbours){
						if(n != null && n != currentTile && !found.Contains(n) && n.GetComponent<TileScript>().holding == null && !n.GetComponent<TileScript>().obstacleTile){
							found.Add(n);
							next.Add(n);
						}
					}
				}
				frontier = next;
			}
		}
		// Only tiles that are no longer reachable are reset, so tiles still in range keep
		// validMove set.
		foreach(GameObject tile in markedTiles){
			if(tile != null && !found.Contains(tile)){
				tile.GetComponent<TileScript>().validMove = false;
			}
		}
		foreach(GameObject tile in found){
			tile.GetComponent<TileScript>().validMove = true;
		}
		markedTiles = found;
	}

	GameObject findTile(Vector3 position){
		// Coordinates are rounded to whole numbers. Off the board no tile has the name, so the
		// lookup gives null.
		return GameObject.Find("(" + Mathf.RoundToInt(position.x) + "," + Mathf.RoundToInt(position.z) + ")");
	}
}
