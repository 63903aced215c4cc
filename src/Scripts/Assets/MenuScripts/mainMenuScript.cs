/*
 * Runs the main menu and two-player matchmaking through Photon. Buttons animate in and out with
 * GEAnim, and a version file fetched from the web must match before random or private play can
 * start. showMsg or privateMsg picks both the room joined in OnConnectedToMaster and the status
 * text drawn in OnGUI. When a room is full, the room creator draws a random player number and
 * sends it over RPC. Both sides then mark themselves ready, and the creator starts the level
 * locally and tells the other client to start it too.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
public class mainMenuScript : MonoBehaviour {
	
	//variables for Photon
	public string connection = "play v1.1";
	private string currentVersionNo = "1.1";
	private string webAddress = "http://strategy-game.example/data/version.txt";

	/// <summary>
	/// Starts as 2 and becomes 1 when this client creates a room; randomizePlayerNo may change it
	/// again.
	/// </summary>
	public int myPlayerNo;
	public bool myReady;
	public bool theirReady;

	/// <summary>
	/// Set only on the client that was player 1 when the room filled; it decides who starts the
	/// game.
	/// </summary>
	public bool roomCreator;
	bool showMsg;
	bool privateMsg;
	
	bool displayPrivate;
	
	bool showCredits;

	//public buttons and animations.
	public GEAnim creditBackground;
	public GEAnim matchButton;
	public GEAnim privateButton;
	public GEAnim creditsButton;
	public GEAnim exitButton;
	public GEAnim backButton;
	public GEAnim closeOptionsButton;
	public GEAnim optionsButton;

	public GEAnim sword;
	public GEAnim optionsPanel;
	public GEAnim privatePanel;
	public GEAnim closePrivateButton;
	public GEAnim notification;
	
	public GUIStyle menuTextStyle;
	
	//gameObject of searchPrivateText.
	public GameObject privateSearchText;

	bool correctVersion;

	bool randomize;

	bool waiting;

	float waitStartTime;
	
	
	
	void Start () {
		
		PhotonNetwork.autoJoinLobby = false;
		//assume I'm the second player.
		myPlayerNo = 2;
		showCredits = false;


		//Animates buttons onto screen.
		matchButton.MoveIn();
		privateButton.MoveIn();
		creditsButton.MoveIn();
		optionsButton.MoveIn();
		exitButton.MoveIn();



		correctVersion  =false;

		// Make sure this is the correct version number candidate.
		StartCoroutine(checkVersion());

		waiting = false;
		waitStartTime = 0;
		randomize = false;

	}


	void Update(){

		// The flag is cleared before starting so the start and the RPC happen only once.
		if(myReady && theirReady && roomCreator){
			roomCreator = false;
			startGame();
			GetComponent<PhotonView>().RPC("startTheirGame",PhotonTargets.Others);
		}
	}

	IEnumerator checkVersion(){
		WWW trueVersionNo = new WWW(webAddress);

		yield return trueVersionNo;
		// Only an exact text match unlocks play; any other result, such as a failed download,
		// shows the notification and leaves play locked.
		if(trueVersionNo.text==currentVersionNo){
			correctVersion = true;
		}else{
			notification.MoveIn();
		}


	}





	void OnGUI(){
		if(showMsg){
			if(!PhotonNetwork.connected){
				if(PhotonNetwork.connecting){
					GUI.Label(new Rect(10,10,300,30),"Connecting to Server...", menuTextStyle);
				}else{
					GUI.Label(new Rect(Screen.width-200,10,	180,50),"Oops. Problem establishing connection.", menuTextStyle);
					Debug.Log("Failed to connect");
				}
				
				
			}else{
				if(myReady && theirReady){
					GUI.Label(new Rect(10,10,300,30),"Loading Level...", menuTextStyle);
				}else{
					GUI.Label(new Rect(10,10,300,30),"Connected. Waiting for opponent...", menuTextStyle);
					// countOfPlayers includes this client, hence the minus one.
					GUI.Label(new Rect(10,25,300,30),"Other players online: "+(PhotonNetwork.countOfPlayers-1), menuTextStyle);}
				
				if(	PhotonNetwork.room!=null){
					if(PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers){
						// The randomize flag ensures the number is handed out once per room.
						if(!randomize){
						randomizePlayerNo();}
					}else if(Time.time > waitStartTime+60 && waiting){
						Debug.Log("Been waiting a minute");
						waiting = false;
					}}
				
				
				
				
				
			}
		}else if(privateMsg){
			if(!PhotonNetwork.connected){
				if(PhotonNetwork.connecting){
					GUI.Label(new Rect(10,10,300,30),"Connecting to Server...", menuTextStyle);
				}else{
					GUI.Label(new Rect(Screen.width-200,10,	180,50),"Oops. Problem establishing connection.", menuTextStyle);
					Debug.Log("Failed to connect");
				}
				
				
			}else{
				if(myReady && theirReady){
					GUI.Label(new Rect(10,10,300,30),"Loading Level...", menuTextStyle);
				}else{
					GUI.Label(new Rect(10,10,300,30), "Connected. Waiting for Opponent...", menuTextStyle);
					GUI.Label(new Rect(10,40,300,30),"Your room name is: "+privateSearchText.GetComponent<Text>().text, menuTextStyle);
					GUI.Label(new Rect(10,60,300,30),"Give the name to your Friend so they can join.", menuTextStyle);
				}
				if(PhotonNetwork.room!=null && PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers && !randomize){
					randomizePlayerNo();}
				
			}
		}
	}
	
	public virtual void OnConnectedToMaster(){
		if(showMsg){
			// Random matchmaking joins any open room; if none is free, OnPhotonRandomJoinFailed
			// creates one.
			PhotonNetwork.JoinRandomRoom();
		}else{
			// The typed name is the room key, and isVisible false keeps the room out of random
			// matchmaking; both friends must enter the same text.
			PhotonNetwork.JoinOrCreateRoom(privateSearchText.GetComponent<Text>().text, new RoomOptions(){maxPlayers = 2, isVisible = false}, null);
			Debug.Log("Private room: "+privateSearchText.GetComponent<Text>().text);
		}
	}
	
	public virtual void OnPhotonRandomJoinFailed(){
		
		
		// With no free room this client creates one and becomes player 1; the null name lets the
		// server assign one.
		myPlayerNo = 1;
		RoomOptions test = new RoomOptions();
		test.maxPlayers = 2;
		PhotonNetwork.CreateRoom(null,test,null);
		waitStartTime = Time.time;
		waiting = true;
	}
	
	
	public virtual void OnCreatedRoom(){
		Debug.Log("Creating Room");
		myPlayerNo = 1;
	}


	
	public void OnJoinedRoom(){

		Debug.Log("Joined a room.");
		GameObject gameManager = GameObject.Find("gameManager");
		// Also runs for the room creator, since creating a room joins it, so the game manager gets
		// the number as it stands at that moment.
		gameManager.GetComponent<gameManagerScript>().playerNo = myPlayerNo;
		
	}
	
	
	public void findGame(){
		if(correctVersion){
			PhotonNetwork.ConnectUsingSettings(connection);
			showMsg = true;
			privateMsg = false;
			removeButtons();
			exitButton.MoveOut();
			backButton.MoveIn();
		}
	}
	
	public void openWebsite(){
		Application.OpenURL("www.strategy-game.example");
	}

	public void searchPrivate(){
		if(correctVersion)
		{
		PhotonNetwork.ConnectUsingSettings(connection);
		privateMsg = true;
		showMsg = false;
		// displayPrivatePanel toggles, so this opens the panel only when it is currently closed.
		displayPrivatePanel();
		removeButtons();
		exitButton.MoveOut();
		backButton.MoveIn();
		}
	

	}
	
	public void credits(){
		creditBackground.MoveIn();
		removeButtons();
		exitButton.MoveOut();
		backButton.MoveIn();
		showCredits = true;
		Debug.Log("Clicked Credits");
	}

	public void options(){
		removeButtons();
		exitButton.MoveOut();
		optionsPanel.MoveIn();
		closeOptionsButton.MoveIn();
		Debug.Log("Clicked Options");
	}


	public void closeOptions(){
		privateButton.MoveIn();
		matchButton.MoveIn();
		creditsButton.MoveIn();
		exitButton.MoveIn();
		optionsButton.MoveIn();
		closeOptionsButton.MoveOut();
		optionsPanel.MoveOut();
	}

	public void displayPrivatePanel(){
		if(correctVersion)
		{
			displayPrivate = !displayPrivate;
			
			if(displayPrivate){
				removeButtons();
				
				exitButton.MoveOut();
				privatePanel.MoveIn();
				closePrivateButton.MoveIn();
				Debug.Log("Clicked Private Match");
			}else{
				privateButton.MoveIn();
				matchButton.MoveIn();
				creditsButton.MoveIn();
				exitButton.MoveIn();
				optionsButton.MoveIn();
				privatePanel.MoveOut();
				closePrivateButton.MoveOut();
				
			}
		}
	}
	
	public void back(){
		matchButton.MoveIn();
		privateButton.MoveIn();
		creditsButton.MoveIn();
		exitButton.MoveIn();
		optionsButton.MoveIn();
		backButton.MoveOut();
		// Resets to the default so the next search starts as the joining player.
		myPlayerNo = 2;
		if(showCredits){
			creditBackground.MoveOut();
			showCredits =	false;}
		// Disconnecting and clearing both flags stops OnGUI drawing status text and stops
		// OnConnectedToMaster joining rooms.
		if(PhotonNetwork.connected){
			
			PhotonNetwork.Disconnect();
			showMsg = false;
			privateMsg = false;
			
			
		}
		
		
	}
	
	void removeButtons(){
		matchButton.MoveOut();
		privateButton.MoveOut();
		creditsButton.MoveOut();
		optionsButton.MoveOut();
	}
	
	public void exit(){
		showMsg = false;
		privateMsg = false;
		if(PhotonNetwork.connected){
			
			PhotonNetwork.Disconnect();}
		
		Application.Quit();
	}


	void startGame(){
		GameObject.Find("gameManager").GetComponent<combatManager>().resetEverything();
		GameObject.Find("gameManager").GetComponent<gameManagerScript>().resetEverything();
		audio.Stop();
		
		// The room is hidden and closed so no third player can join once the game starts.
		PhotonNetwork.room.visible = false;
		PhotonNetwork.room.open = false;

		
		PhotonNetwork.LoadLevel("InGame");
	}
	[PunRPC]
	void startTheirGame(){
		
		startGame();
	}
	
	private void randomizePlayerNo(){
		if(myPlayerNo==1){
			roomCreator = true;
			// Range with int bounds excludes the upper value, so this draws 1 or 2.
			myPlayerNo = UnityEngine.Random.Range(1,3);
			GameObject gameManager = GameObject.Find("gameManager");
			gameManager.GetComponent<gameManagerScript>().playerNo = myPlayerNo;
			// The other client takes the opposite number: if this side draws 2, setPlayerNo makes
			// the other side 1.
			GetComponent<PhotonView>().RPC("setPlayerNo",PhotonTargets.Others,myPlayerNo);
			Debug.Log("randomizing my number.");
			Debug.Log(""+myPlayerNo);
			myReady = true;
			// After setPlayerNo, the other client sends setReady back; once both flags are true,
			// this client's Update starts the game.
			GetComponent<PhotonView>().RPC("setReady",PhotonTargets.Others,true);
		}
		// Both clients hide the back button once the room is full, so neither can leave during
		// setup.
		backButton.MoveOut();
	randomize = true;
	}
	
	
	[PunRPC]
	private void setReady(bool isReady){
		
		theirReady = isReady;
	}
	
	[PunRPC]
	private void setPlayerNo(int no){
		
		if(no==1){
			myPlayerNo = 2;
		}else if(no ==2){
			myPlayerNo = 1;
		}
		
		GameObject gameManager = GameObject.Find("gameManager");
		gameManager.GetComponent<gameManagerScript>().playerNo = myPlayerNo;
		
		myReady = true;
		GetComponent<PhotonView>().RPC("setReady",PhotonTargets.Others,true);
		
		
		
	}
	
	
	
	
}
