/*
 * Holds the state of one board tile and draws its highlight: Update turns validMove and
 * validAttack into a colour, and the mouse handlers show hover colours. Mouse input is acted on
 * only during the local player's turn. A click on a valid move tile sends setDestination over
 * Photon to every client, so all copies of the moving unit get the same target tile. Town tiles
 * and the tiles for attacking towns are recognised by their "(x,z)" names in Start.
 */
using UnityEngine;

public class TileScript : MonoBehaviour {
	public Vector2 gridPosition = Vector2.zero;

	public GameObject holding;
	public bool siegeTile;

	public bool townTile;
	public bool attackTownTile;
	public GameObject townReferenceTile;
	public GameObject town;

	public bool validMove;
	public bool validAttack;

	public bool colourChanged;
	GameObject gameManager;

	public Color32 neutralColor;
	public Color32 moveColor;
	public Color32 attackColor;
	public Color32 hoverColor;
	public Color32 invalidColor;
	public Color32 validColor;

	public bool obstacleTile;
	public GameObject obstacle;
	// Use this for initialization
	void Start () {
		// gridPosition copies the world x and z, which match the indices in the tile's name.
		gridPosition.x = transform.position.x;
		gridPosition.y = transform.position.z;
		gameManager = GameObject.Find("gameManager");

		if (name == "(11,5)" || name == "(2,9)" || name == "(7,19)"){
			townTile = true;
		}
		else{
			townTile = false;
		}
		// Each town-attack tile is the neighbour of one town tile, for example (10,5) beside
		// (11,5), and keeps a reference to that town tile.
		if (name == "(10,5)" || name == "(3,9)" || name == "(7,18)"){
			attackTownTile = true;
			if(name == "(10,5)"){
				townReferenceTile = GameObject.Find("(11,5)");
			}
			else if(name == "(3,9)"){
				townReferenceTile = GameObject.Find("(2,9)");
			}
			else if(name == "(7,18)"){
				townReferenceTile = GameObject.Find("(7,19)");
			}
		}
		else{
			attackTownTile = false;
		}
	}
	
	// Update is called once per frame
	void Update () {

		// Once the referenced town tile is a siege tile, this flag is cleared, and nothing in this
		// class sets it again.
		if(attackTownTile && townReferenceTile.GetComponent<TileScript>().siegeTile){
			attackTownTile = false;
		}

		// colourChanged latches the highlight so the colour is written once. If both flags are
		// set, this block runs first and moveColor wins, because the attack block then sees
		// colourChanged already true.
		if(validMove && colourChanged == false){
			transform.GetComponent<Renderer>().enabled = true;
			transform.GetComponent<Renderer>().material.color =moveColor;
			colourChanged = true;
		}

		// Clearing both flags hides the tile and resets the latch, so the next highlight gets
		// applied.
		if(validAttack == false && validMove == false){
			transform.GetComponent<Renderer>().material.color =neutralColor;
			transform.GetComponent<Renderer>().enabled = false;
			colourChanged = false;
		}

		if(validAttack && colourChanged == false){
			transform.GetComponent<Renderer>().enabled = true;
			transform.GetComponent<Renderer>().material.color =attackColor;
			colourChanged = true;
		}
	}

	void OnMouseEnter(){
		// Hover is shown only on the local player's turn; otherwise the tile's appearance is left
		// alone.
		if(gameManager.GetComponent<gameManagerScript>().playerNo != gameManager.GetComponent<gameManagerScript>().playerTurn){
			return;
		}

		transform.GetComponent<Renderer>().enabled = true;
		if(validMove){
			transform.GetComponent<Renderer>().material.color =hoverColor;
		}
		else{
			transform.GetComponent<Renderer>().material.color =invalidColor;
		}
	}
	
	void OnMouseExit(){
		if(gameManager.GetComponent<gameManagerScript>().playerNo != gameManager.GetComponent<gameManagerScript>().playerTurn){
			return;
		}
		transform.GetComponent<Renderer>().enabled = true;
		// Leaving the tile restores the latched move or attack colour, or hides the tile if it had
		// neither.
		if(colourChanged && validMove){
			transform.GetComponent<Renderer>().material.color =moveColor;
		}
		else if(colourChanged && validAttack){
			transform.GetComponent<Renderer>().material.color = attackColor;
		}
		else{
			transform.GetComponent<Renderer>().material.color =neutralColor;
			transform.GetComponent<Renderer>().enabled = false;
		}

	}

	void OnMouseDown(){
		if(gameManager.GetComponent<gameManagerScript>().playerNo != gameManager.GetComponent<gameManagerScript>().playerTurn){
			return;
		}

		// A unit or siege engine standing on the tile gets the click first, through its combat
		// handler.
		if(holding != null){
			if (holding.tag == "Unit" || holding.tag == "SiegeEngine"){
				holding.GetComponent<combatScript>().runCombatMouseDown();
			}
		}

		// The click is acted on when no card effect is searching and dontTouch is false, or
		// whenever order is set on the game manager.
		if((GameObject.Find("cardManager").GetComponent<cardManager>().effectSearch == false && gameManager.GetComponent<gameManagerScript>().dontTouch == false) || gameManager.GetComponent<gameManagerScript>().order){
			if(gameManager.GetComponent<gameManagerScript>().playerNo == gameManager.GetComponent<gameManagerScript>().playerTurn){
				transform.GetComponent<Renderer>().enabled = true;
				transform.GetComponent<Renderer>().material.color =validColor;
				if(validMove){
					GameObject[] myUnits = GameObject.FindGameObjectsWithTag("Unit");
					foreach(GameObject unit in myUnits){
						
						// A unit with order set is sent here only if the tile is empty. Clicking
						// the holding unit's own tile toggles its selection. Any other selected
						// unit also moves here when the tile is empty, so several selected units
						// can share one destination.
						if(unit.GetComponent <unitMovement>().order){
							if(!holding){
								Debug.Log("Destination Tile: "+gameObject.name);
								GetComponent<PhotonView>().RPC("setDestination",PhotonTargets.All, unit.GetComponent<PhotonView>().viewID, this.gameObject.transform.position);
								audio.PlayOneShot(unit.GetComponent<unitMovement>().selectSound);
							}

						}
						else if (unit == holding){
							holding.GetComponent<unitMovement>().selected = !holding.GetComponent<unitMovement>().selected;
						}
						else if(unit.GetComponent<unitMovement>().selected == true && !holding){
							Debug.Log("Destination Tile: "+gameObject.name);
							GetComponent<PhotonView>().RPC("setDestination",PhotonTargets.All, unit.GetComponent<PhotonView>().viewID, this.gameObject.transform.position);
							audio.PlayOneShot(unit.GetComponent<unitMovement>().selectSound);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Passing true moves the occupant into obstacle and empties holding; passing false puts it
	/// back, so calls must be paired to restore the tile.
	/// </summary>
	public void toggleObstacle(bool myBool){
		if(myBool){
			obstacle = holding;
			holding = null;
			transform.GetComponent<Renderer>().material.color = invalidColor;
		}
		else{
			holding = obstacle;
			transform.GetComponent<Renderer>().material.color = neutralColor;
		}

	}
	/// <summary>
	/// Runs on every client. The tile is found by a name built from the position, so (12,0.01,18)
	/// resolves to "(12,18)".
	/// </summary>
	[PunRPC] 
	void setDestination(int unit, Vector3 tileLoc){
		PhotonView PV = PhotonView.Find(unit);
		GameObject tileDes = GameObject.Find("("+tileLoc.x+","+tileLoc.z+")");
		PV.GetComponent<unitMovement>().destinationTile = tileDes;
	}

}
