/*
 * Runs the in-match UI for a two-player Photon game. It moves animated panels and buttons in and
 * out in response to button callbacks, key presses in Update and RPCs, and passes the player's
 * choices on to the combatManager, gameManagerScript, cardManager and capturePoint components. A
 * combat goes from displayCharacterCards, which toggles the versus screen and mirrors it to the
 * other client through showOtherPlayerVS, to yesBattle or noBattle, and then to the attack
 * buttons, which record a pick with setAttack and commit it with setCon. Comparing playerNo with
 * playerTurn decides whether this client acts as the attacker or the defender. Many panels flip a
 * boolean on each call, so paired calls must alternate for the flags to match what is on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class guiManager : MonoBehaviour {
	public combatManager combatManagerScript;
	public gameManagerScript gameManager;
	/// <summary>
	/// unitSelected holds the inverse of the flag passed to displaySelectedOptions. continueBattle
	/// flips on every displayCharacterCards call and decides whether the versus screen moves in or
	/// out, so calls must come in open/close pairs.
	/// </summary>
	public bool unitSelected = false, continueBattle = false;
	/// <summary>
	/// confirmation sets confirmP1 when this client is the player whose turn it is, and sets
	/// confirmP2 otherwise; resetVariables clears both. Unassigned bool fields start false in C#.
	/// </summary>
	public bool confirmP1,confirmP2=false;
	/// <summary>
	/// Becomes true once any of the four attack buttons is pressed. displayAttacks reads it to
	/// decide whether the confirm button can be clicked.
	/// </summary>
	public bool selectedAttack = false;
	/// <summary>
	/// Flipped by oneWayConfirm; the second press of each pair commits the attack.
	/// </summary>
	public bool oneWayAttack = false;
	public string attackChoice;
	public GameObject unit;
	public unitDetails unitDetailsScript;
	/// <summary>
	/// displayCharacterCards copies these onto the versus cards by unit name; anubis1 is used for
	/// "Anubis2" and puppet1 for "Puppet2".
	/// </summary>
	public Sprite anubis,anubis1,merlin,minotaur,valkyrie,puppet,puppet1,mouse,troll,monkey;

	public GEAnim attackButton,moveButton,attackConfirmButton,oneWayConfirmButton,skipButton; //return to the original place
	public GEAnim chooseCardLabel,cancelCardButton;
	public GEAnim chooseLabel,normalAttack,heavyAttack,counterAttack,punchAttack,combatChoiceLabel;
	public GEAnim player1Character,player2Character,player1BattleStats,player2BattleStats,vsLabel;
	public GEAnim continueLabel,yesButton,noButton;
	/// <summary>
	/// Player 1 is shown legendsWaitingLabel and player 2 is shown fairyWaitingLabel while the
	/// other side decides.
	/// </summary>
	public GEAnim fairyWaitingLabel,legendsWaitingLabel;
	public GEAnim healTextAttacker,healTextDefender,damageTextAttacker,damageTextDefender;
	public GEAnim turnCard;
	public GEAnim endTurnButton;
	public GEAnim turnTime;
	bool showTimer=false;

	//these are the movin in
	public GEAnim anubisPortrait,anubisPortrait2,merlinPortrait,minotaurPortrait,valkyriePortrait;
	/// <summary>
	/// displayPortraits and hidePortraits move all ten together. Each portrait carries a
	/// findPortrait component whose unit value is matched against unit names by the matching select
	/// method.
	/// </summary>
	public GEAnim puppetPortrait,puppetPortrait2,mousePortrait,trollPortrait,monkeyPortrait;

	//these are for cards
	private bool hideDamage = true;
	public GEAnim legendBattleCard, fairyBattleCard, legendCombatChoice, fairyCombatChoice, legendBanner, fairyBanner;
	public GEAnim siegeButton, healingButton, boostButton;
	/// <summary>
	/// Capture point remembered by showUpgrades; the three upgrade handlers act on it, so
	/// showUpgrades must run before any of them.
	/// </summary>
	GameObject upgradePoint;
	public GEAnim towerLabel;
	public GEAnim fairyVictory, fairyDefeat, legendVictory, legendDefeat;
	public GEAnim toMenu;

	public GEAnim escMenu, surrenderButton, escCancel;
	/// <summary>
	/// True while the escape menu is up. Update reads it to decide whether Escape or P opens the
	/// menu or closes it.
	/// </summary>
	bool paused;

	public GEAnim helpButton, pamphletImage, closePamphlet, nextPage, prevPage;
	public Sprite page1, page2;
	/// <summary>
	/// pageTurn is true while page2 is shown, pamphletOut is true while the pamphlet is open, and
	/// firstHelp is set the first time the pamphlet opens.
	/// </summary>
	bool pageTurn, pamphletOut, firstClose, firstHelp;
	/// <summary>
	/// Counts pamphlet openings; showVictory logs it at the end of the match.
	/// </summary>
	int pamphletCount;

	public GEAnim optionsMenu, closeOptions, optionsButton;
	/// <summary>
	/// Flipped by showOptions; true while the options menu is shown.
	/// </summary>
	bool options;

	public Sprite chatButtonImage, closeButtonImage;
	public GEAnim chatPanel;
	public GameObject chatButton;
	/// <summary>
	/// True while the chat panel is open. While it is set, Escape closes chat instead of toggling
	/// the pause menu.
	/// </summary>
	public bool chat;
	public GEAnim drawCardText, chatBar, chatBox;

	public GameObject spawnText;
	Vector3 targetPosition1,targetPosition2;
	float duration;

	public AudioClip combatStartSound, clickSound, errorSound, victory, defeat;
	/// <summary>
	/// Prefabs that showVictory requests from CFX_SpawnSystem.GetNextObject for the end-of-match
	/// explosions and smoke.
	/// </summary>
	public GameObject explodeParticle, leakParticle, smokeParticle;

	/// <summary>
	/// Unity calls Awake even when this component is disabled, so the enabled check matters.
	/// Automatic GEAnim animation is switched off only when the component starts enabled, which
	/// leaves panel motion to the explicit MoveIn and MoveOut calls below.
	/// </summary>
	void Awake () 
	{
		if(enabled)
		{
			GEAnimSystem.Instance.m_AutoAnimation = false;
		}
	}

	void Start()
	{
		// Both managers are components on the object named "gameManager". Almost every method
		// below dereferences gameManager, so that object must exist when Start runs.
		gameManager = GameObject.Find("gameManager").GetComponent<gameManagerScript>();
		combatManagerScript = GameObject.Find("gameManager").GetComponent<combatManager>();
		displayPortraits();
		// displayTimer also moves the portraits in, shows the turn card and starts the countdown.
		displayTimer();
		// Only player 1 starts with the end turn button visible; player 2's button is moved out.
		if(gameManager.playerNo==1)
		{
			endTurnButton.MoveIn(eGUIMove.Self);
		}else
		{
			endTurnButton.MoveOut(eGUIMove.Self);
		}
		paused = false;
		helpButton.MoveIn (eGUIMove.Self);
		pamphletCount = 0;
	}

	void Update()
	{
		// Escape or P toggles the pause menu, but only when the player is neither typing
		// (gameManager.chatting) nor has the chat panel open.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
		{ 
			if(!gameManager.chatting && !chat)
			{
				if(!paused)
				{
					pause ();
				} else
				{
					cancelSurrender();
				}
			}
		}
		// Escape also closes an open chat panel. Because the first block already skipped itself
		// while chat was true, one Escape press with chat open closes the chat without also
		// opening the pause menu.
		if (Input.GetKeyDown(KeyCode.Escape) && !gameManager.chatting)
		{ 
			if(chat)
			{
				displayChat ();
			}
		}
	}

	/// <summary>
	/// myBool is inverted: passing false selects selectedUnit and passing true deselects. The
	/// camera stays locked while the action buttons are shown. For example,
	/// displaySelectedOptions(u, false) stores u and shows Attack only if u has not attacked and
	/// its apple flag is false; displaySelectedOptions(u, true) hides both buttons and unlocks the
	/// camera but leaves unit set.
	/// </summary>
	public void displaySelectedOptions(GameObject selectedUnit, bool myBool)
	{
		unitSelected = !myBool;

		if (unitSelected) {
			unit = selectedUnit;
			unitDetailsScript = selectedUnit.GetComponent<unitDetails>();
			// Each button is offered only for the action the unit has not used yet, and neither is
			// offered while apple is set.
			if(!unitDetailsScript.hasAttacked && !unitDetailsScript.apple)
				attackButton.MoveIn(eGUIMove.Self);
			if(!unit.GetComponent<unitMovement>().moved && !unitDetailsScript.apple)
				moveButton.MoveIn(eGUIMove.Self);
			GameObject.Find ("Main Camera").GetComponent<CameraScript>().lockCamera = true;
		} else
		{
			attackButton.MoveOut(eGUIMove.Self);
			moveButton.MoveOut(eGUIMove.Self);
			GameObject.Find ("Main Camera").GetComponent<CameraScript>().lockCamera = false;
		}

	}

	/// <summary>
	/// Clicks are ignored while the stored unit is still moving. The action goes to
	/// unitDetailsScript from the last selection, and both buttons are then hidden and the camera
	/// unlocked, just as a deselect would do.
	/// </summary>
	public void attack()
	{
		if (unit != null && unit.GetComponent<unitDetails>().moving == false) 
		{
			audio.PlayOneShot(unit.GetComponent<unitMovement> ().selectSound);
			unitDetailsScript.attack ();
			attackButton.MoveOut(eGUIMove.Self);
			moveButton.MoveOut(eGUIMove.Self);
			GameObject.Find ("Main Camera").GetComponent<CameraScript>().lockCamera = false;
		}
	}

	/// <summary>
	/// Same flow as attack, but starts the unit's move instead.
	/// </summary>
	public void move()
	{
		if (unit != null && unit.GetComponent<unitDetails>().moving == false) 
		{
			audio.PlayOneShot(unit.GetComponent<unitMovement> ().selectSound);
			unitDetailsScript.move ();
			attackButton.MoveOut(eGUIMove.Self);
			moveButton.MoveOut(eGUIMove.Self);
			GameObject.Find ("Main Camera").GetComponent<CameraScript>().lockCamera = false;
		}
	}

	public void displayCards()
	{
		
	}

	/// <summary>
	/// Flips continueBattle, then fills the two versus cards from combatManager's attacker and
	/// defender. The left card takes Anubis, Anubis2, Merlin, Minotaur or Valkyrie; the right card
	/// takes Puppet, Puppet2, Mouse, Troll or Monkey. Child 0 gets health and child 1 gets
	/// normalDamage, both from whichever fighter carries the name. Example: attacker "Anubis2"
	/// against defender "Puppet". The Anubis block is skipped because neither name equals "Anubis".
	/// The Anubis2 block sets anubis1 and the attacker's stats on the left card, and the Puppet
	/// block writes the defender's stats on the right card.
	/// </summary>
	public void displayCharacterCards()
	{
		continueBattle = !continueBattle;
		GameObject attacker = combatManagerScript.GetComponent<combatManager> ().attacker;
		GameObject defender = combatManagerScript.GetComponent<combatManager> ().defender;

		// The name checks are independent ifs rather than else-ifs, so a later match for the same
		// card overwrites an earlier one.
		if (attacker.GetComponent<unitDetails> ().name == "Anubis" || defender.GetComponent<unitDetails> ().name == "Anubis")
		{
			player1Character.gameObject.GetComponent<Image>().sprite = anubis;
			if (attacker.GetComponent<unitDetails> ().name == "Anubis" || attacker.GetComponent<unitDetails> ().name == "Anubis2")
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Anubis2" || defender.GetComponent<unitDetails> ().name == "Anubis2")
		{
			player1Character.gameObject.GetComponent<Image>().sprite = anubis1;
			if (attacker.GetComponent<unitDetails> ().name == "Anubis2")
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Merlin" || defender.GetComponent<unitDetails> ().name == "Merlin")
		{
			player1Character.gameObject.GetComponent<Image>().sprite = merlin;
			if (attacker.GetComponent<unitDetails> ().name == "Merlin")
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Minotaur" || defender.GetComponent<unitDetails> ().name == "Minotaur")
		{
			player1Character.gameObject.GetComponent<Image>().sprite = minotaur;
			if (attacker.GetComponent<unitDetails> ().name == "Minotaur")
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Valkyrie" || defender.GetComponent<unitDetails> ().name == "Valkyrie")
		{
			player1Character.gameObject.GetComponent<Image>().sprite = valkyrie;
			if (attacker.GetComponent<unitDetails> ().name == "Valkyrie")
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player1Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player1Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Puppet" || defender.GetComponent<unitDetails> ().name == "Puppet")
		{
			player2Character.gameObject.GetComponent<Image>().sprite = puppet;
			if (attacker.GetComponent<unitDetails> ().name == "Puppet")
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Puppet2" || defender.GetComponent<unitDetails> ().name == "Puppet2")
		{
			player2Character.gameObject.GetComponent<Image>().sprite = puppet1;
			if (attacker.GetComponent<unitDetails> ().name == "Puppet2")
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Mouse" || defender.GetComponent<unitDetails> ().name == "Mouse")
		{
			player2Character.gameObject.GetComponent<Image>().sprite = mouse;
			if (attacker.GetComponent<unitDetails> ().name == "Mouse")
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Troll" || defender.GetComponent<unitDetails> ().name == "Troll")
		{
			player2Character.gameObject.GetComponent<Image>().sprite = troll;
			if (attacker.GetComponent<unitDetails> ().name == "Troll")
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		if (attacker.GetComponent<unitDetails> ().name == "Monkey" || defender.GetComponent<unitDetails> ().name == "Monkey")
		{
			player2Character.gameObject.GetComponent<Image>().sprite = monkey;
			if (attacker.GetComponent<unitDetails> ().name == "Monkey")
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = attacker.GetComponent<unitDetails> ().normalDamage.ToString ();
			} else
			{
				player2Character.transform.GetChild (0).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().health.ToString ();
				player2Character.transform.GetChild (1).GetComponent<Text>().text = defender.GetComponent<unitDetails> ().normalDamage.ToString ();
			}
		}

		// Opening the screen. The client whose playerNo equals playerTurn gets the Yes/No prompt
		// and sends showOtherPlayerVS to the other client; any other client shows its waiting
		// label instead and sends nothing back.
		if (continueBattle == true)
		{
			player1Character.MoveIn(eGUIMove.Self);
			player2Character.MoveIn(eGUIMove.Self);
			vsLabel.MoveIn(eGUIMove.Self);
			if(gameManager.playerNo == gameManager.playerTurn)
			{
				continueLabel.MoveIn(eGUIMove.Self);
				yesButton.MoveIn(eGUIMove.Self);
				noButton.MoveIn(eGUIMove.Self);
				// On the receiving side, showOtherPlayerVS runs displayCharacterCards, so that
				// client's continueBattle flips once as well and both clients' flags move
				// together.
				GetComponent<PhotonView> ().RPC ("showOtherPlayerVS", PhotonTargets.Others);
			}else{			
				if (gameManager.playerNo==1) {
					legendsWaitingLabel.MoveIn(eGUIMove.Self);
				} else if (gameManager.playerNo==2) {
					fairyWaitingLabel.MoveIn(eGUIMove.Self);
				}
			}
			// dontTouch blocks portrait selection and the end turn button while the versus screen
			// is open; the close branch clears it again.
			gameManager.dontTouch = true;
			audio.PlayOneShot(combatStartSound);
		} else
		{
			player1Character.MoveOut(eGUIMove.Self);
			player2Character.MoveOut(eGUIMove.Self);
			vsLabel.MoveOut(eGUIMove.Self);
			// Closing mirrors opening. The active client sends the RPC again so the other client
			// flips its flag back and closes its screen too.
			if(gameManager.playerNo == gameManager.playerTurn)
			{
				continueLabel.MoveOut(eGUIMove.Self);
				yesButton.MoveOut(eGUIMove.Self);
				noButton.MoveOut(eGUIMove.Self);
				GetComponent<PhotonView> ().RPC ("showOtherPlayerVS", PhotonTargets.Others);
			}else{
				if (gameManager.playerNo==1) {
					legendsWaitingLabel.MoveOut(eGUIMove.Self);
				} else if (gameManager.playerNo==2) {
					fairyWaitingLabel.MoveOut(eGUIMove.Self);
				}
			}
			gameManager.dontTouch = false;
		}
	}

	/// <summary>
	/// Called on the other client from the active player's displayCharacterCards. It toggles the
	/// versus screen there and pans that client's camera to the defender by setting selectedPos and
	/// movingToSelected.
	/// </summary>
	[PunRPC]
	public void showOtherPlayerVS()
	{
		displayCharacterCards ();
		GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraScript> ().selectedPos = combatManagerScript.defender.transform.position;
		GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraScript> ().movingToSelected = true;
	}

	/// <summary>
	/// Sent to all clients by yesBattle. It copies the sprite and the two stat texts from the
	/// versus cards into the battle stat panels, so it depends on displayCharacterCards having
	/// filled those cards beforehand.
	/// </summary>
	[PunRPC]
	public void displayBattleStats()
	{
		player1BattleStats.gameObject.GetComponent<Image>().sprite = player1Character.gameObject.GetComponent<Image>().sprite;
		player2BattleStats.gameObject.GetComponent<Image>().sprite = player2Character.gameObject.GetComponent<Image>().sprite;
		player1BattleStats.transform.GetChild (0).GetComponent<Text>().text = player1Character.transform.GetChild (0).GetComponent<Text>().text;
		player2BattleStats.transform.GetChild (0).GetComponent<Text>().text = player2Character.transform.GetChild (0).GetComponent<Text>().text;
		player1BattleStats.transform.GetChild (1).GetComponent<Text>().text = player1Character.transform.GetChild (1).GetComponent<Text>().text;
		player2BattleStats.transform.GetChild (1).GetComponent<Text>().text = player2Character.transform.GetChild (1).GetComponent<Text>().text;
		player1BattleStats.MoveIn(eGUIMove.SelfAndChildren);
		player2BattleStats.MoveIn(eGUIMove.SelfAndChildren);
		legendBanner.MoveIn ();
		fairyBanner.MoveIn ();
	}

	/// <summary>
	/// Accepting the fight hides the end turn button and closes the versus screen with the second
	/// toggle of continueBattle. It then shows the stat panels on every client and starts the fight
	/// with doBattle(true).
	/// </summary>
	public void yesBattle()
	{
		audio.PlayOneShot(clickSound);
		endTurnButton.MoveOut(eGUIMove.Self);
		displayCharacterCards();
		GetComponent<PhotonView> ().RPC ("displayBattleStats", PhotonTargets.All);
		combatManagerScript.doBattle (true);
	}

	/// <summary>
	/// Declining closes the versus screen without stat panels, leaves the end turn button visible
	/// and reports doBattle(false).
	/// </summary>
	public void noBattle()
	{
		audio.PlayOneShot(clickSound);
		displayCharacterCards();
		combatManagerScript.doBattle (false);
	}

	public void displayCardConfirmations()
	{
		
	}

	//displaying the ui for skipping cardplay
	public void displaySkip(bool show)
	{
		if (show) {
			chooseCardLabel.MoveIn(eGUIMove.Self);
			skipButton.MoveIn(eGUIMove.Self);
		} else {
			chooseCardLabel.MoveOut(eGUIMove.Self);
			skipButton.MoveOut(eGUIMove.Self);
		}
	}

	/// <summary>
	/// Reports the skip to combatManager first, then hides the prompt that displaySkip(true)
	/// showed.
	/// </summary>
	public void skipCards()
	{
		audio.PlayOneShot(clickSound);
		combatManagerScript.skipCardPlay ();
		chooseCardLabel.MoveOut(eGUIMove.Self);
		skipButton.MoveOut(eGUIMove.Self);
	}

	/// <summary>
	/// Opens the attack picker unless both confirm flags are set. The confirm button is clickable
	/// only after an attack has been picked. This client's waiting label, looked up through the
	/// object named "guiManager", is hidden while the picker is open.
	/// </summary>
	public void displayAttacks()
	{
		if(confirmP1 == false || confirmP2 == false)
		{
			//check to see if there is an attack selected, confirm button only comes up when there is an attack
			if(selectedAttack == false)
			{
				attackConfirmButton.GetComponent<Button>().interactable = false;
			}else
			{
				attackConfirmButton.GetComponent<Button>().interactable = true;
			}
			//while selecting the attack the wait for other text should go away
			if (gameManager.playerNo== 1){
				GameObject.Find ("guiManager").GetComponent<guiManager> ().legendsWaitingLabel.MoveOut (eGUIMove.Self);
			}else {
				GameObject.Find ("guiManager").GetComponent<guiManager> ().fairyWaitingLabel.MoveOut (eGUIMove.Self);
			}
			attackConfirmButton.MoveIn(eGUIMove.Self);
			normalAttack.MoveIn(eGUIMove.Self);
			heavyAttack.MoveIn(eGUIMove.Self);
			counterAttack.MoveIn(eGUIMove.Self);
			punchAttack.MoveIn(eGUIMove.Self);
			combatChoiceLabel.MoveIn(eGUIMove.Self);
		}
	}

	//actually press the button for confirmation
	public void confirmation()
	{
		audio.PlayOneShot(clickSound);
		// The player whose turn it is commits as the attacker with setCon(true); the other player
		// commits as the defender with setCon(false). The else-if test is just the complement of
		// the first test.
		if(gameManager.playerNo == gameManager.playerTurn)	
		{
			combatManagerScript.setCon(true);
			confirmP1 = true;
		} else if (gameManager.playerNo != gameManager.playerTurn)
		{
			combatManagerScript.setCon(false);
			confirmP2 = true;
		}
		attackConfirmButton.MoveOut(eGUIMove.Self);
		normalAttack.MoveOut(eGUIMove.Self);
		heavyAttack.MoveOut(eGUIMove.Self);
		counterAttack.MoveOut(eGUIMove.Self);
		punchAttack.MoveOut(eGUIMove.Self);
		combatChoiceLabel.MoveOut(eGUIMove.Self);
		//pops the wait for other text back up after both players selected attack
		if (gameManager.playerNo== 1){
			GameObject.Find ("guiManager").GetComponent<guiManager> ().legendsWaitingLabel.MoveIn (eGUIMove.Self);
		}else {
			GameObject.Find ("guiManager").GetComponent<guiManager> ().fairyWaitingLabel.MoveIn (eGUIMove.Self);
		}
		// Clears the pick and both confirm flags and re-enables all attack buttons, so the next
		// round starts with confirm disabled.
		resetVariables();
	}

	/// <summary>
	/// Works as a two-press toggle. The first press shows the one-way confirm button; the second
	/// press commits with setCon(true) and hides the button. Example: oneWayAttack false→true shows
	/// the button, true→false commits. Only the attacker-side value true is ever sent from here.
	/// </summary>
	public void oneWayConfirm()
	{
		audio.PlayOneShot(clickSound);
		oneWayAttack = !oneWayAttack;
		if(oneWayAttack)
		{
			oneWayConfirmButton.MoveIn(eGUIMove.Self);
		} else
		{
			combatManagerScript.setCon(true);
			oneWayConfirmButton.MoveOut(eGUIMove.Self);
		}
	}

	//When normal attack is seletected
	public void normalAttackSelected()
	{
		audio.PlayOneShot(clickSound);
		normalAttack.GetComponent<Button> ().interactable = false;
		heavyAttack.GetComponent<Button> ().interactable = true;
		counterAttack.GetComponent<Button> ().interactable = true;
		punchAttack.GetComponent<Button> ().interactable = true;
		selectedAttack = true;
		attackConfirmButton.GetComponent<Button>().interactable = true;

		if(gameManager.playerNo == gameManager.playerTurn)	
		{
			combatManagerScript.setAttack ("normal",true);
		} else if(gameManager.playerNo != gameManager.playerTurn)	
		{
			combatManagerScript.setAttack ("normal",false);
		}
	}

	//when heavy attack is selected
	public void heavyAttackSelected()
	{
		audio.PlayOneShot(clickSound);
		heavyAttack.GetComponent<Button>().interactable = false;
		normalAttack.GetComponent<Button>().interactable = true;
		counterAttack.GetComponent<Button>().interactable = true;
		punchAttack.GetComponent<Button>().interactable = true;
		selectedAttack = true;
		attackConfirmButton.GetComponent<Button>().interactable = true;

		if(gameManager.playerNo == gameManager.playerTurn)	
		{
			combatManagerScript.setAttack("heavy",true);
		} else if(gameManager.playerNo != gameManager.playerTurn)	
		{
			combatManagerScript.setAttack("heavy",false);
		}
	}

	//when counter attack is selected
	public void counterAttackSelected()
	{
		audio.PlayOneShot(clickSound);
		counterAttack.GetComponent<Button>().interactable = false;
		normalAttack.GetComponent<Button>().interactable = true;
		heavyAttack.GetComponent<Button>().interactable = true;
		punchAttack.GetComponent<Button>().interactable = true;
		selectedAttack = true;
		attackConfirmButton.GetComponent<Button>().interactable = true;

		if(gameManager.playerNo == gameManager.playerTurn)	
		{
			combatManagerScript.setAttack("counter",true);
		} else if(gameManager.playerNo != gameManager.playerTurn)	
		{
			combatManagerScript.setAttack("counter",false);
		}
	}

	//when punch attack is selected
	public void punchAttackSelected()
	{
		audio.PlayOneShot(clickSound);
		punchAttack.GetComponent<Button>().interactable = false;
		normalAttack.GetComponent<Button>().interactable = true;
		heavyAttack.GetComponent<Button>().interactable = true;
		counterAttack.GetComponent<Button>().interactable = true;
		selectedAttack = true;
		attackConfirmButton.GetComponent<Button>().interactable = true;

		if(gameManager.playerNo == gameManager.playerTurn)	
		{
			combatManagerScript.setAttack("punch",true);
		} else if(gameManager.playerNo != gameManager.playerTurn)	
		{
			combatManagerScript.setAttack("punch",false);
		}
	}

	//display the portraits
	public void displayPortraits()
	{
		anubisPortrait.MoveIn (eGUIMove.Self);
		anubisPortrait2.MoveIn (eGUIMove.Self);
		merlinPortrait.MoveIn (eGUIMove.Self);
		minotaurPortrait.MoveIn (eGUIMove.Self);
		valkyriePortrait.MoveIn (eGUIMove.Self);
		puppetPortrait.MoveIn (eGUIMove.Self);
		puppetPortrait2.MoveIn (eGUIMove.Self);
		mousePortrait.MoveIn (eGUIMove.Self);
		trollPortrait.MoveIn (eGUIMove.Self);
		monkeyPortrait.MoveIn (eGUIMove.Self);
	}

	//hide the portraits
	public void hidePortraits()
	{
		anubisPortrait.MoveOut (eGUIMove.Self);
		anubisPortrait2.MoveOut (eGUIMove.Self);
		merlinPortrait.MoveOut (eGUIMove.Self);
		minotaurPortrait.MoveOut (eGUIMove.Self);
		valkyriePortrait.MoveOut (eGUIMove.Self);
		puppetPortrait.MoveOut (eGUIMove.Self);
		puppetPortrait2.MoveOut (eGUIMove.Self);
		mousePortrait.MoveOut (eGUIMove.Self);
		trollPortrait.MoveOut (eGUIMove.Self);
		monkeyPortrait.MoveOut (eGUIMove.Self);
	}

	/// <summary>
	/// Ignored while dontTouch is set. Otherwise it scans every object tagged "Unit" and calls
	/// projectUnit on each one whose unitDetails name equals the unit string on this portrait's
	/// findPortrait component. Several matches are all projected, and no match does nothing. The
	/// nine select methods below differ only in which portrait they read.
	/// </summary>
	public void selectMerlin()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == merlinPortrait.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectMinotaur()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == minotaurPortrait.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectValkyrie()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == valkyriePortrait.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectAnubis()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == anubisPortrait.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectAnubis2()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == anubisPortrait2.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectPuppet()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == puppetPortrait.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectPuppet2()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == puppetPortrait2.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectMouse()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == mousePortrait.GetComponent<findPortrait> ().unit) 
				{
					Debug.Log ("found Merlin");
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectTroll()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == trollPortrait.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	public void selectMonkey()
	{
		if(!gameManager.dontTouch)
		{
			Debug.Log ("selected a portrait");
			GameObject[] myList = GameObject.FindGameObjectsWithTag ("Unit");
			foreach(GameObject unit in myList)
			{
				if (unit.GetComponent<unitDetails> ().name == monkeyPortrait.GetComponent<findPortrait> ().unit) 
				{
					unit.GetComponent<unitMovement> ().projectUnit();
				}
			}
		}
	}

	//This way the both players can press un-clickable attack buttons too when deciding the attack
	void resetVariables()
	{
		selectedAttack = false;
		confirmP1 = false;
		confirmP2 = false;
		counterAttack.GetComponent<Button>().interactable = true;
		normalAttack.GetComponent<Button>().interactable = true;
		heavyAttack.GetComponent<Button>().interactable = true;
		punchAttack.GetComponent<Button>().interactable = true;
		attackConfirmButton.GetComponent<Button>().interactable = false;
	}

	public void healthChange(Vector3 targetPosition, int amount, string type, string role)
	{
	}
		
	//health changes from card and town
	public IEnumerator showHealDamage(float duration, GameObject target, string type, int amount)
	{
		//instantiate the image thats bieng used to say plus or minus damage
		GameObject textObject = Instantiate(spawnText, transform.position, Quaternion.identity) as GameObject;
		textObject.transform.SetParent(GameObject.Find("Canvas").transform,false);
		textObject.GetComponent<followObject>().worldAttach = false;
		textObject.GetComponent<followObject>().staticAttach = true;
		textObject.GetComponent<followObject>().staticPoint = target.transform.position;
		textObject.GetComponent<followObject>().targetAttachment = target;
		if(target.tag=="Town") //just to move up the position of the text if is attached on an healthbar
		{
			textObject.GetComponent<followObject>().yOffset = 110;
		} else
		{
			textObject.GetComponent<followObject>().yOffset = 75;
		}
		//depending on if its all red or all green
		if(type == "damage")
		{
			textObject.GetComponent<Text>().color = new Color32 (255,34,0,255);
			textObject.GetComponent<Text>().text = "-" + amount.ToString();
		} else
		{
			textObject.GetComponent<Text>().color = new Color32 (115,255,0,255);
			textObject.GetComponent<Text>().text = "+" + amount.ToString();
		}
		//next the image floats up 
		textObject.GetComponent<GEAnim> ().MoveIn (eGUIMove.SelfAndChildren);
		// The text stays up for duration seconds before moving out. Afterwards the coroutine waits
		// one more second and then destroys the object.
		yield return new WaitForSeconds (duration);
		textObject.GetComponent<GEAnim> ().MoveOut (eGUIMove.SelfAndChildren);
		// Runs only when both attacker and defender exist. An aegis flag on either fighter is
		// consumed and that fighter is made ready while the other is not; gothels is then handled
		// the same way, independently. Example: attacker aegis and defender gothels both set. The
		// aegis step readies the attacker, then the gothels step readies the defender and
		// unreadies the attacker, so the defender ends up ready.
		if(combatManagerScript.attacker != null && combatManagerScript.defender != null)
		{
			if(combatManagerScript.attacker.GetComponent<combatScript>().aegis == true)
			{
				combatManagerScript.attacker.GetComponent<combatScript>().aegis = false;
				combatManagerScript.defender.GetComponent<combatScript>().ready = false;
				combatManagerScript.attacker.GetComponent<combatScript>().ready = true;
			} else if(combatManagerScript.defender.GetComponent<combatScript>().aegis == true)
			{
				combatManagerScript.defender.GetComponent<combatScript>().aegis = false;
				combatManagerScript.attacker.GetComponent<combatScript>().ready = false;
				combatManagerScript.defender.GetComponent<combatScript>().ready = true;
			}
			if(combatManagerScript.attacker.GetComponent<combatScript>().gothels == true)
			{
				combatManagerScript.attacker.GetComponent<combatScript>().gothels = false;
				combatManagerScript.defender.GetComponent<combatScript>().ready = false;
				combatManagerScript.attacker.GetComponent<combatScript>().ready = true;
			} else if(combatManagerScript.defender.GetComponent<combatScript>().gothels == true)
			{
				combatManagerScript.defender.GetComponent<combatScript>().gothels = false;
				combatManagerScript.attacker.GetComponent<combatScript>().ready = false;
				combatManagerScript.defender.GetComponent<combatScript>().ready = true;
			}
		}
		yield return new WaitForSeconds(1.0f);
		Destroy(textObject);
	}

	//keeps the heal and damage texts above their targets until the duration runs out
	void showHealthDamage()
	{
		if(duration>Time.time)
		{
			Vector3 position = Camera.main.WorldToScreenPoint(targetPosition1);
			Vector3 unitPosition = new Vector3(position.x, position.y+90, 2);
			damageTextAttacker.gameObject.transform.position = Camera.main.ScreenToWorldPoint(unitPosition);
			healTextAttacker.gameObject.transform.position = Camera.main.ScreenToWorldPoint(unitPosition);

			Vector3 defenderScreenPosition = Camera.main.WorldToScreenPoint(targetPosition2);
			Vector3 defenderPosition = new Vector3(defenderScreenPosition.x, defenderScreenPosition.y+90, 2);
			damageTextDefender.gameObject.transform.position = Camera.main.ScreenToWorldPoint(defenderPosition);
			healTextDefender.gameObject.transform.position = Camera.main.ScreenToWorldPoint(defenderPosition);
		} else
		{
			damageTextAttacker.MoveOut(eGUIMove.Self);
			damageTextDefender.MoveOut(eGUIMove.Self);
			healTextAttacker.MoveOut(eGUIMove.Self);
			healTextDefender.MoveOut(eGUIMove.Self);

			hideDamage = true;
			if(combatManagerScript.attacker != null && combatManagerScript.defender != null)
			{
				if(combatManagerScript.attacker.GetComponent<combatScript>().aegis == true)
				{
					combatManagerScript.attacker.GetComponent<combatScript>().aegis = false;
					combatManagerScript.defender.GetComponent<combatScript>().ready = false;
					combatManagerScript.attacker.GetComponent<combatScript>().ready = true;
				} else if(combatManagerScript.defender.GetComponent<combatScript>().aegis == true)
				{
					combatManagerScript.defender.GetComponent<combatScript>().aegis = false;
					combatManagerScript.attacker.GetComponent<combatScript>().ready = false;
					combatManagerScript.defender.GetComponent<combatScript>().ready = true;
				}
				if(combatManagerScript.attacker.GetComponent<combatScript>().gothels == true)
				{
					combatManagerScript.attacker.GetComponent<combatScript>().gothels = false;
					combatManagerScript.defender.GetComponent<combatScript>().ready = false;
					combatManagerScript.attacker.GetComponent<combatScript>().ready = true;
				} else if(combatManagerScript.defender.GetComponent<combatScript>().gothels == true)
				{
					combatManagerScript.defender.GetComponent<combatScript>().gothels = false;
					combatManagerScript.attacker.GetComponent<combatScript>().ready = false;
					combatManagerScript.defender.GetComponent<combatScript>().ready = true;
				}
			}
		}
	}

	/// <summary>
	/// Flips showTimer and shows the portraits, turn card and turn time. It restores the first
	/// Image found on each "healthbar"-tagged object (itself or a child) to full alpha, then turns
	/// on gameManager's countdown.
	/// </summary>
	public void displayTimer()
	{
		showTimer= !showTimer;
		displayPortraits();
		turnCard.MoveIn(eGUIMove.Self);
		turnTime.MoveIn(eGUIMove.Self);
		GameObject[] allHealthBars = GameObject.FindGameObjectsWithTag("healthbar");
		foreach(GameObject healthBar in allHealthBars)
		{
			healthBar.GetComponentInChildren<Image>().color = new Color(0, 255, 0, 255);
		}
		gameManager.countDown = true;
	}

	/// <summary>
	/// Reverse of displayTimer: it stops the countdown and sets the alpha of each health bar's
	/// first Image to 0, which makes that image invisible.
	/// </summary>
	public void hideTimer()
	{
		turnCard.MoveOut(eGUIMove.Self);
		hidePortraits ();
		gameManager.countDown = false;
		turnTime.MoveOut (eGUIMove.Self);
		GameObject[] allHealthBars = GameObject.FindGameObjectsWithTag("healthbar");
		foreach(GameObject healthBar in allHealthBars)
		{
			healthBar.GetComponentInChildren<Image>().color = new Color(0, 255, 0, 0);
		}
	}

	//when pressing the end turn button and move to the next player
	public void endTurn()
	{
		// Ending the turn is refused with the error sound while dontTouch is set or the camera is
		// moving to an action. Otherwise the button is hidden before gameManager.endTurnButton
		// runs.
		if(gameManager.dontTouch || GameObject.Find("Main Camera").GetComponent<CameraScript>().movingToAction)
			audio.PlayOneShot(errorSound);
		else{
			endTurnButton.MoveOut(eGUIMove.Self);
			gameManager.endTurnButton();
			audio.PlayOneShot(clickSound);
		}
	}

	/// <summary>
	/// Remembers the point even when it is not owned, but shows the tower menu only to its owner.
	/// Player 1 is offered healing and boost, player 2 siege and healing. The camera stays locked
	/// until one of the three upgrade handlers unlocks it.
	/// </summary>
	public void showUpgrades(GameObject capturePoint)
	{
		upgradePoint = capturePoint;
		if(capturePoint.GetComponent<capturePoint>().ownedBy == gameManager.playerNo)
		{
			towerLabel.MoveIn (eGUIMove.Self);
			GameObject.Find ("Main Camera").GetComponent<CameraScript>().lockCamera = true;
			if(gameManager.playerNo == 1)
			{
				healingButton.MoveIn(eGUIMove.Self);
				boostButton.MoveIn(eGUIMove.Self);
			} else
			{
				siegeButton.MoveIn (eGUIMove.Self);
				healingButton.MoveIn(eGUIMove.Self);
			}
		}
	}

	/// <summary>
	/// Hides player 2's pair of buttons (siege and healing), then asks the remembered point for the
	/// "siege" upgrade.
	/// </summary>
	public void siegeUpgrade()
	{
		siegeButton.MoveOut(eGUIMove.Self);
		healingButton.MoveOut(eGUIMove.Self);
		audio.PlayOneShot(clickSound);
		upgradePoint.GetComponent<capturePoint>().upgrade ("siege");
		towerLabel.MoveOut(eGUIMove.Self);
		GameObject.Find ("Main Camera").GetComponent<CameraScript>().lockCamera = false;
		Debug.Log ("Cannon Tower built");
	}

	public void healingUpgrade()
	{
		healingButton.MoveOut(eGUIMove.Self);
		// Hides whichever second button this player was shown next to healing.
		if(gameManager.playerNo == 1)
		{
			boostButton.MoveOut(eGUIMove.Self);
			Debug.Log ("Blue Healing Tower built");
		} else if (gameManager.playerNo == 2)
		{
			siegeButton.MoveOut(eGUIMove.Self);
			Debug.Log ("Red Healing Tower built");
		}
		towerLabel.MoveOut(eGUIMove.Self);
		audio.PlayOneShot(clickSound);
		upgradePoint.GetComponent<capturePoint>().upgrade("healing");
		GameObject.Find ("Main Camera").GetComponent<CameraScript>().lockCamera = false;
	}

	/// <summary>
	/// Hides player 1's pair of buttons (boost and healing), then asks the remembered point for the
	/// "boost" upgrade.
	/// </summary>
	public void boostUpgrade()
	{
		boostButton.MoveOut(eGUIMove.Self);
		healingButton.MoveOut(eGUIMove.Self);
		audio.PlayOneShot(clickSound);
		towerLabel.MoveOut(eGUIMove.Self);
		upgradePoint.GetComponent<capturePoint>().upgrade("boost");
		GameObject.Find ("Main Camera").GetComponent<CameraScript>().lockCamera = false;
		Debug.Log ("Boost Tower built");
	}

	//cancel card and take cards back into the deck
	public void cancelCard()
	{
		// Hands the cancel to the cardManager found on the object of that name.
		cardManager card = GameObject.Find("cardManager").GetComponent<cardManager>();
		card.cancelCard();
	}

	/// <summary>
	/// End-of-match coroutine. After 0.5 s it locks input, stops the countdown and the music. It
	/// then turns off the health and tooltip canvases and every child of "Canvas" except the four
	/// result panels and continueToMenu. Player 1 winning and player 2 losing both play the castle
	/// sequence; player 1 losing and player 2 winning both play the siege sequence, so both clients
	/// watch the same scene for one result.
	/// </summary>
	public IEnumerator showVictory(int winner)
	{
		yield return new WaitForSeconds(0.5f);
		gameManager.dontTouch = true;
		gameManager.countDown = false;
		audio.Stop();
		if(gameManager.playerNo == 1)
		{
			if(gameManager.playerNo == winner)
			{
				audio.PlayOneShot(victory);
				GameObject.Find ("healthCanvas").SetActive(false);
				GameObject.Find ("tooltipCanvas").SetActive(false);
				foreach (Transform child in GameObject.Find("Canvas").transform) {
					if(child.name!="fairyVictory" && child.name!="fairyDefeat" && child.name!="legendVictory" && child.name!="legendDefeat" && child.name!="continueToMenu")
						child.gameObject.SetActive(false);
				}
				// Castle sequence: an explosion at destructor child 0, then 0.8 s later child 3
				// appears with an explosion at child 1, then 0.8 s later child 4 appears with an
				// explosion at child 2. The banner follows after 1.5 s, so it shows 0.5 + 0.8 +
				// 0.8 + 1.5 = 3.6 s after the coroutine starts.
				GameObject.Find ("castleCam").GetComponent<Animation>().animation.Play();
				GameObject.Find ("castleCam").GetComponent<Camera>().depth = 0;
				GameObject particleEffect = CFX_SpawnSystem.GetNextObject(explodeParticle,true); 
				particleEffect.transform.position = GameObject.Find("castleDestructor").transform.GetChild(0).transform.position;
				yield return new WaitForSeconds(0.8f);
				GameObject.Find ("castleDestructor").transform.GetChild(3).gameObject.SetActive(true);
				GameObject particleEffect2 = CFX_SpawnSystem.GetNextObject(explodeParticle,true); 
				particleEffect2.transform.position = GameObject.Find("castleDestructor").transform.GetChild(1).transform.position;
				yield return new WaitForSeconds(0.8f);
				GameObject.Find ("castleDestructor").transform.GetChild(4).gameObject.SetActive(true);
				GameObject particleEffect3 = CFX_SpawnSystem.GetNextObject(explodeParticle,true); 
				particleEffect3.transform.position = GameObject.Find("castleDestructor").transform.GetChild(2).transform.position;
				yield return new WaitForSeconds(1.5f);
				legendVictory.MoveIn();
				// Match statistics are logged only on the winning client's branch.
				Debug.Log ("Winner: Legends Win");
				Debug.Log ("Winner: Final Morale Level: " + gameManager.myMorale.ToString ());
				Debug.Log ("Loser: Final Morale Level: " + gameManager.theirMorale.ToString ());
				Debug.Log ("End Game: Turns passed: " + gameManager.turnCount.ToString ());
				Debug.Log ("End Game: Deaths: " + combatManagerScript.deathCount.ToString ());
			} else
			{
				audio.PlayOneShot(defeat);
				GameObject.Find ("healthCanvas").SetActive(false);
				GameObject.Find ("tooltipCanvas").SetActive(false);
				foreach (Transform child in GameObject.Find("Canvas").transform) {
					if(child.name!="fairyVictory" && child.name!="fairyDefeat" && child.name!="legendVictory" && child.name!="legendDefeat" && child.name!="continueToMenu")
						child.gameObject.SetActive(false);
				}
				// Siege sequence: destructor children 0 and 1 appear 0.8 s apart and are switched
				// off after another 1.3 s. An explosion at child 2 follows, then smoke at child 3
				// after 0.6 s, and the banner after 1.5 s, for 0.5 + 0.8 + 1.3 + 0.6 + 1.5 = 4.7 s
				// in total.
				GameObject.FindGameObjectWithTag("SiegeEngine").GetComponent<Animation>().animation.Play();
				GameObject.Find("siegeCam").GetComponent<Camera>().depth = 0;
				GameObject.Find ("siegeDestructor").transform.GetChild(0).gameObject.SetActive(true);
				yield return new WaitForSeconds(0.8f);
				GameObject.Find ("siegeDestructor").transform.GetChild(1).gameObject.SetActive(true);
				yield return new WaitForSeconds(1.3f);
				GameObject.Find ("siegeDestructor").transform.GetChild(0).gameObject.SetActive(false);
				GameObject.Find ("siegeDestructor").transform.GetChild(1).gameObject.SetActive(false);
				GameObject particleEffect3 = CFX_SpawnSystem.GetNextObject(explodeParticle,true); 
				particleEffect3.transform.position = GameObject.Find("siegeDestructor").transform.GetChild(2).transform.position;
				yield return new WaitForSeconds(0.6f);
				GameObject particleEffect4 = CFX_SpawnSystem.GetNextObject(smokeParticle,true);
				particleEffect4.transform.position = GameObject.Find("siegeDestructor").transform.GetChild(3).transform.position;
				yield return new WaitForSeconds(1.5f);
				legendDefeat.MoveIn();
			}
		} else
		{
			if(gameManager.playerNo == winner)
			{
				audio.PlayOneShot(victory);
				GameObject.Find ("healthCanvas").SetActive(false);
				GameObject.Find ("tooltipCanvas").SetActive(false);
				foreach (Transform child in GameObject.Find("Canvas").transform) {
					if(child.name!="fairyVictory" && child.name!="fairyDefeat" && child.name!="legendVictory" && child.name!="legendDefeat" && child.name!="continueToMenu")
						child.gameObject.SetActive(false);
				}
				GameObject.FindGameObjectWithTag("SiegeEngine").GetComponent<Animation>().animation.Play();
				GameObject.Find("siegeCam").GetComponent<Camera>().depth = 0;
				GameObject.Find ("siegeDestructor").transform.GetChild(0).gameObject.SetActive(true);
				yield return new WaitForSeconds(0.8f);
				GameObject.Find ("siegeDestructor").transform.GetChild(1).gameObject.SetActive(true);
				yield return new WaitForSeconds(1.3f);
				GameObject.Find ("siegeDestructor").transform.GetChild(0).gameObject.SetActive(false);
				GameObject.Find ("siegeDestructor").transform.GetChild(1).gameObject.SetActive(false);
				GameObject particleEffect3 = CFX_SpawnSystem.GetNextObject(explodeParticle,true); 
				particleEffect3.transform.position = GameObject.Find("siegeDestructor").transform.GetChild(2).transform.position;
				yield return new WaitForSeconds(0.6f);
				GameObject particleEffect4 = CFX_SpawnSystem.GetNextObject(smokeParticle,true);
				particleEffect4.transform.position = GameObject.Find("siegeDestructor").transform.GetChild(3).transform.position;
				yield return new WaitForSeconds(1.5f);
				fairyVictory.MoveIn();
				Debug.Log ("Winner: Fairy Tales Win");
				Debug.Log ("Winner: Final Morale Level: " + gameManager.myMorale.ToString ());
				Debug.Log ("Loser: Final Morale Level: " + gameManager.theirMorale.ToString ());
				Debug.Log ("End Game: Turns passed: " + gameManager.turnCount.ToString ());
				Debug.Log ("End Game: Deaths: " + combatManagerScript.deathCount.ToString ());
			} else
			{
				audio.PlayOneShot(defeat);
				GameObject.Find ("healthCanvas").SetActive(false);
				GameObject.Find ("tooltipCanvas").SetActive(false);
				foreach (Transform child in GameObject.Find("Canvas").transform) {
					if(child.name!="fairyVictory" && child.name!="fairyDefeat" && child.name!="legendVictory" && child.name!="legendDefeat" && child.name!="continueToMenu")
						child.gameObject.SetActive(false);
				}
				GameObject.Find ("castleCam").GetComponent<Animation>().animation.Play();
				GameObject.Find ("castleCam").GetComponent<Camera>().depth = 0;
				GameObject particleEffect = CFX_SpawnSystem.GetNextObject(explodeParticle,true); 
				particleEffect.transform.position = GameObject.Find("castleDestructor").transform.GetChild(0).transform.position;
				yield return new WaitForSeconds(0.8f);
				GameObject.Find ("castleDestructor").transform.GetChild(3).gameObject.SetActive(true);
				GameObject particleEffect2 = CFX_SpawnSystem.GetNextObject(explodeParticle,true); 
				particleEffect2.transform.position = GameObject.Find("castleDestructor").transform.GetChild(1).transform.position;
				yield return new WaitForSeconds(0.8f);
				GameObject.Find ("castleDestructor").transform.GetChild(4).gameObject.SetActive(true);
				GameObject particleEffect3 = CFX_SpawnSystem.GetNextObject(explodeParticle,true); 
				particleEffect3.transform.position = GameObject.Find("castleDestructor").transform.GetChild(2).transform.position;
				yield return new WaitForSeconds(1.5f);
				fairyDefeat.MoveIn();
			}
		}
		// Runs for both outcomes once the branch's sequence has finished, so the menu button
		// appears only after the banner.
		Debug.Log("End Game: Cards played: " + GameObject.Find("cardManager").GetComponent<cardManager>().cardsPlayed.ToString());
		Debug.Log("Pamphlet Count: " + pamphletCount.ToString());
		toMenu.MoveIn();
	}

	//bring it to the menu
	public void backToMenu()
	{
		// Stops audio, leaves the Photon session and loads scene index 0.
		audio.Stop();
		PhotonNetwork.Disconnect ();
		Application.LoadLevel (0);
	}

	public void surrender()
	{
		// Sent to all clients, this one included, carrying the surrendering player's number; each
		// client then records the other player as the winner. The pause menu is closed afterwards.
		GetComponent<PhotonView> ().RPC ("surrenderRPC", PhotonTargets.All, gameManager.playerNo);
		if (gameManager.playerNo == 1) {
			Debug.Log ("Legends Surrender");
		} else {
			Debug.Log ("Fairy Tales Surrender");
		}
		cancelSurrender ();
	}

	public void pause()
	{
		escMenu.MoveIn ();
		escCancel.MoveIn ();
		surrenderButton.MoveIn ();
		optionsButton.MoveIn();
		paused = true;
	}

	/// <summary>
	/// Closes the escape menu and, through showOptions, the options menu if it is open. Update
	/// calls this on the second Escape or P press.
	/// </summary>
	public void cancelSurrender()
	{
		escMenu.MoveOut ();
		escCancel.MoveOut ();
		surrenderButton.MoveOut ();
		optionsButton.MoveOut();
		if(options)
		{
			showOptions();
		}
		paused = false;
	}

	/// <summary>
	/// Opening options hides the escape menu but leaves paused true, so Escape while options are up
	/// goes through cancelSurrender, which closes them. Closing with the close button clears paused
	/// without reopening the escape menu, so the next Escape opens the pause menu afresh.
	/// </summary>
	public void showOptions()
	{
		options = !options;
		if(options)
		{
			escMenu.MoveOut ();
			escCancel.MoveOut ();
			surrenderButton.MoveOut ();
			optionsButton.MoveOut();
			optionsMenu.MoveIn();
			closeOptions.MoveIn();
		} else
		{
			paused = false;
			optionsMenu.MoveOut();
			closeOptions.MoveOut();
		}
	}

	public void pamphlet()
	{
		// Only the first opening stops the help button's Animator and sets its particle system to
		// stop looping, then logs the turn count.
		if(!firstHelp)
		{
			helpButton.GetComponent<Animator>().enabled = false;
			helpButton.transform.GetChild(0).GetComponent<ParticleSystem>().loop = false;
			firstHelp = true;
			Debug.Log ("Pamphlet first opened: " + gameManager.turnCount.ToString());
		}
		pamphletOut = !pamphletOut;
		// Each opening starts on page 1 with pageTurn reset, which turnPage relies on, and adds
		// one to pamphletCount.
		if (pamphletOut) {
			pageTurn = false;
			pamphletImage.transform.GetChild(0).GetComponent<Image>().sprite = page1;
			pamphletImage.MoveIn (eGUIMove.SelfAndChildren);
			closePamphlet.MoveIn ();
			nextPage.MoveIn ();
			pamphletCount = pamphletCount + 1;
		} else {
			// prevPage is hidden as well, because the pamphlet may be closed while page 2 is
			// showing.
			pamphletImage.MoveOut (eGUIMove.SelfAndChildren);
			closePamphlet.MoveOut ();
			nextPage.MoveOut ();
			prevPage.MoveOut ();
		}
	}

	/// <summary>
	/// Swaps between page1 and page2 and exchanges the next and previous buttons. Starting from an
	/// open pamphlet, the first call shows page2 with prevPage, and the second call goes back to
	/// page1 with nextPage.
	/// </summary>
	public void turnPage()
	{
		pageTurn = !pageTurn;
		if (pageTurn) {
			nextPage.MoveOut ();
			prevPage.MoveIn ();
			pamphletImage.transform.GetChild(0).GetComponent<Image>().sprite = page2;
		} else {
			nextPage.MoveIn ();
			prevPage.MoveOut ();
			pamphletImage.transform.GetChild(0).GetComponent<Image>().sprite = page1;
		}
	}

	public void displayChat()
	{
		// Toggles the chat panel and swaps the chat button's sprite between the chat icon and the
		// close icon to match.
		chat = !chat;
		if(chat)
		{
			chatPanel.MoveIn();
			chatButton.GetComponent<Image>().sprite = closeButtonImage;
		} else
		{
			chatPanel.MoveOut();
			chatButton.GetComponent<Image>().sprite = chatButtonImage;
		}
	}

	[PunRPC]
	public void surrenderRPC(int loser)
	{
		// Any loser other than 1 makes player 1 the winner. For example, loser 2 gives winner 1
		// and loser 1 gives winner 2.
		if (loser == 1) {
			gameManager.winner = 2;
		} else {
			gameManager.winner = 1;
		}
	}

	/// <summary>
	/// Photon calls this when the other player leaves. If no winner is recorded yet (winner is 0),
	/// this client wins: player 1 records winner 1 and player 2 records winner 2, and the victory
	/// sound plays. The log line names the side that left.
	/// </summary>
	public void OnPhotonPlayerDisconnected()
	{
		if(gameManager.winner == 0)
		{
			audio.PlayOneShot(victory);
			if (gameManager.playerNo == 1) {
				gameManager.winner = 1;
				Debug.Log ("Fairy Tales Disconnect");
			} else {
				gameManager.winner = 2;
				Debug.Log ("Legends Disconnect");
			}
		}
	}
}
