/*
 * Builds the board on scene start: a gridX by gridY field of tiles named "(x,z)", then a fixed
 * siege route marked on those tiles. On player 1's client only, it also creates the networked
 * units, capture points and towns. Later code finds tiles by that name, so the grid must exist
 * before any step that searches for a tile. When setup ends, the local game manager is flagged
 * ready and the same flag is sent to the other client through sendReady.
 */
using UnityEngine;

public class TileCreatorScript : MonoBehaviour {

	public int gridX, gridY;
	public GameObject tilePrefab;
	public GameObject gameManager;

	public GameObject player1Unit, player2Unit;
	public GameObject player1General, player1Standard, player1Standard2, player1Ranged, player1Tank, player1Scout;
	public GameObject player2General, player2Standard, player2Standard2, player2Ranged, player2Tank, player2Scout;
	public GameObject siege;
	public GameObject capturePoint;
	public GameObject town;

	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find("gameManager");
		// dontTouch is set true before the setup steps and again after them; nothing in this class
		// clears it.
		gameManager.GetComponent<gameManagerScript>().dontTouch = true;

		// Order matters: makeSiegePath finds tiles by name, so makeGrid has to run first.
		makeGrid();
		makePlayers();
		makeSiegePath();
		makeCapturePoints ();
		makeTowns();
		
		gameManager.GetComponent<gameManagerScript>().dontTouch = true;
		// myReady marks this client. The RPC goes to Others only, so each side's theirReady is set
		// by the other client's Start.
		gameManager.GetComponent<gameManagerScript>().myReady = true;
		GetComponent<PhotonView>().RPC("sendReady", PhotonTargets.Others, true);
	}
	
	// Update is called once per frame
	void Update () {
	

	}

	void makeGrid(){
		for(int i = 0; i < gridX; i++){
			for(int j = 0; j <gridY;j++){
				// Grid index i maps to x and j to z, and tiles sit just above y=0. For example,
				// tile (3,1) is placed at (3,0.01,1) and named "(3,1)".
				Vector3 tileloc = new Vector3(i,0.01f,j);
				var tile = Instantiate(tilePrefab, tileloc, transform.rotation);
				tile.name = "("+i+","+j+")";
			}
		}
	}

	void makePlayers(){
		// Only player 1 creates units, for both sides. PhotonNetwork.Instantiate loads each prefab
		// by resource name and replicates it, so player 2 receives these objects rather than
		// making its own.
		if(gameManager.GetComponent<gameManagerScript>().playerNo == 1){
			PhotonNetwork.Instantiate("player1Anubis", new Vector3(3,0.5f,1), transform.rotation, 0);
			PhotonNetwork.Instantiate("player1Merlin", new Vector3(2,0.5f,0), transform.rotation, 0);
			PhotonNetwork.Instantiate("player1Minotaur", new Vector3(2,0.5f,1), transform.rotation, 0);
			PhotonNetwork.Instantiate("player1Valkyrie", new Vector3(1,0.5f,1), transform.rotation, 0);
			PhotonNetwork.Instantiate("player1Anubis 1", new Vector3(2,0.5f,2), transform.rotation, 0);			
			
			PhotonNetwork.Instantiate("player2Puppet", new Vector3(12,0.5f,18), player2Standard.transform.rotation, 0);
			PhotonNetwork.Instantiate("player2Mouse", new Vector3(12,0.5f,20), player2Ranged.transform.rotation, 0);
			PhotonNetwork.Instantiate("player2Troll", new Vector3(12,0.5f,19), player2Tank.transform.rotation, 0);
			PhotonNetwork.Instantiate("player2Monkey", new Vector3(13,0.5f,19), player2Scout.transform.rotation, 0);
			PhotonNetwork.Instantiate("player2Puppet 1", new Vector3(11,0.5f,19), transform.rotation, 0);
		}

		else if(gameManager.GetComponent<gameManagerScript>().playerNo == 2){
		}

		
	}

	void makeSiegePath(){
		
		for (int i=0; i<gridX; i++){
			for (int j=0; j<gridY; j++){
				// The listed cells form one connected route of 37 tiles: from (7,1) through (7,5),
				// (11,5), (11,9), (2,9), (2,15) and (7,15) to (7,19). The three town positions
				// used in makeTowns, (11,5), (2,9) and (7,19), lie on it.
				if (i == 7 && j == 1 || i == 7 && j == 2  || i == 7 && j == 3  || i == 7 && j == 4 || i == 7 && j == 5 || i == 8 && j == 5  || i == 9 && j == 5 || i == 10 && j == 5 || i == 11 && j == 5
				    || i == 11 && j == 6 || i == 11 && j == 7 || i == 11 && j == 8 || i == 11 && j == 9 || i == 10 && j == 9 || i == 9 && j == 9 || i == 8 && j == 9 || i == 7 && j == 9 || i == 6 && j == 9 || i == 5 && j == 9
				    || i == 4 && j == 9 || i == 3 && j == 9 || i == 2 && j == 9 || i == 2 && j == 10 || i == 2 && j == 11 || i == 2 && j == 12 || i == 2 && j == 13 || i == 2 && j == 14 || i == 2 && j == 15
				    || i == 3 && j == 15 || i == 4 && j == 15 || i == 5 && j == 15 || i == 6 && j == 15 || i == 7 && j == 15 || i == 7 && j == 16 || i == 7 && j == 17 || i == 7 && j == 18 || i == 7 && j == 19){
					// Find relies on the names set in makeGrid, so a listed cell outside gridX by
					// gridY would not be found.
					GameObject tile = GameObject.Find("("+i+","+j+")");
					tile.GetComponent<TileScript>().siegeTile = true;
				}
			}
		}
	}
	void makeTowns(){
		// Towns and capture points are networked objects, so, like the units, they are created
		// once, by player 1.
		if(gameManager.GetComponent<gameManagerScript>().playerNo == 1){
			PhotonNetwork.Instantiate("town", new Vector3(11,1,5), town.transform.rotation, 0);
			PhotonNetwork.Instantiate("town", new Vector3(2,1,9), town.transform.rotation, 0);
			PhotonNetwork.Instantiate("town", new Vector3(7,1,19), town.transform.rotation, 0);
			
		}
	}

	void makeCapturePoints(){
		if(gameManager.GetComponent<gameManagerScript>().playerNo == 1){
			PhotonNetwork.Instantiate("capturePoint", new Vector3(6,0.03f,7), capturePoint.transform.rotation, 0);
			PhotonNetwork.Instantiate("capturePoint", new Vector3(1,0.03f,8), capturePoint.transform.rotation, 0);
			PhotonNetwork.Instantiate("capturePoint", new Vector3(13,0.03f,10), capturePoint.transform.rotation, 0);
			PhotonNetwork.Instantiate("capturePoint", new Vector3(7,0.03f,11), capturePoint.transform.rotation, 0);
			PhotonNetwork.Instantiate("capturePoint", new Vector3(4,0.03f,13), capturePoint.transform.rotation, 0);
			PhotonNetwork.Instantiate("capturePoint", new Vector3(9,0.03f,15), capturePoint.transform.rotation, 0);
		}
	}

	/// <summary>
	/// Called on the other client by Start; it stores the peer's readiness in this client's game
	/// manager.
	/// </summary>
	[PunRPC]
	void sendReady(bool isReady){
		GameObject.Find("gameManager").GetComponent<gameManagerScript>().theirReady = isReady;
	}
}
