/*
 * Runs one player's card game. Start builds the card catalogue and this player's deck, and the
 * first OnGUI pass shuffles the deck and deals five cards. Each draw is animated from a deck pile
 * into the hand panel, and a card drawn past the hand limit is burned. activateCard broadcasts a
 * played card over Photon to every client, either as a battle card through setBattleCard or as a
 * field card through addActiveCard. Update then polls activeCards every frame through
 * runActiveCards and searchForEffects: some dig handlers apply combat flags at once, while
 * targeted ones wait for the owner to click a unit and then broadcast boolUpdate. effectSearch,
 * searchingCard and the showing flags hold a pending target search, which boolUpdate ends, or
 * cardCancelled after cancelCard.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Photon;

public class cardManager : MonoBehaviour {
	
	/// <summary>
	/// Both manager references are looked up on the object named gameManager in Start, so every
	/// method that reads them needs Start to have run first.
	/// </summary>
	private gameManagerScript gameManager;
	private combatManager combat;
	
	/// <summary>
	/// cardObject is the hand card prefab and must carry cardScript, Image and LayoutElement.
	/// nodeObject is the status icon prefab placed under a unit's health bar; its child 1's child 0
	/// holds the Image that gets the card sprite.
	/// </summary>
	public GameObject cardObject, nodeObject;
	
	/// <summary>
	/// These sprites are set in the Inspector. Start copies them into newCardImages in a fixed
	/// order, so each sprite's position there must match the picture number of the cards that use
	/// it.
	/// </summary>
	public Sprite aegisImage, mjolnirImage, odinsImage, medusaImage, nemeanImage, hephaestusImage, boostImage, barbedImage, pandoraImage, gleipnirImage; //Field
	
	public Sprite shieldImage, heroicImage, fairyImage, gothelImage, truthImage, glassImage, appleImage, thumbleImage, hotImage, porridgeImage, elvesImage, bolgImage, carpetImage, hermesImage, tooHotImage, tooColdImage, pixieImage, wolfImage; //Field
	
	public Sprite rallyImage, sharpenImage, orderImage, banquetImage, medicImage, blockImage, witchCurseImage, evacuateImage, seaWitchImage; //Field
	
	public Sprite everAfterImage, ragnarokImage; //Field
	
	/// <summary>
	/// Effect prefabs passed to CFX_SpawnSystem.GetNextObject. The dig handlers and boolUpdate move
	/// the returned instance over the affected unit or the siege engine.
	/// </summary>
	public GameObject mjolnirParticle, virtueParticle, odinsParticle,  boostParticle, barbedParticle, heroicParticle;
	public GameObject fairyParticle, glassParticle, thumbleParticle, aegisParticle, medusaParticle, nemeanParticle, hephParticle, gleipnirParticle;
	public GameObject gothelParticle, truthParticle, appleParticle, hotParticle, justRightParticle, elvesParticle, bulgParticle, carpetParticle;
	public GameObject tooHotParticle, tooColdParticle, sharpenParticle, orderParticle, medicParticle, roadBlockParticle, witchCurseParticle, evacuateParticle, bargainParticle;
	public GameObject everAfterParticle, everAfterEnvironmentParticle, ragnarokParticle;
	
	/// <summary>
	/// player comes from gameManagerScript.playerNo. otherPlayer is 2 when player is 1 and 1
	/// otherwise, so the two turn checks in the battle handlers between them cover a card of either
	/// owner.
	/// </summary>
	public int player, otherPlayer;
	/// <summary>
	/// length is overwritten from handSize every frame while a handPanel object exists.
	/// </summary>
	public int length, maxLength; //Number of cards held by the player
	/// <summary>
	/// Raised in activateCard and lowered again in cancelCard.
	/// </summary>
	public int cardsPlayed;
	
	/// <summary>
	/// cards starts as the catalogue built in Start. Drawn cards are appended to it and played
	/// cards removed, so after the deal it holds the catalogue plus the hand.
	/// </summary>
	public List <card> cards;
	
	/// <summary>
	/// Cards are always taken from index 0, so the order left by shuffle is the draw order.
	/// </summary>
	public List <card> deck;
	
	/// <summary>
	/// Cards whose effects are still resolving. runActiveCards visits this list every frame until
	/// each handler removes its card.
	/// </summary>
	public List <card> activeCards;
	
	/// <summary>
	/// Indexed by a card's picture number, not by its position in cards.
	/// </summary>
	public List<Sprite> newCardImages;
	
	/// <summary>
	/// Compared with Time.time in OnGUI: revealed battle cards enter play one second after this
	/// time.
	/// </summary>
	public float showTimer;
	
	public bool showCards;
	
	/// <summary>
	/// nullCard uses the name "null" as a sentinel. player1Card and player2Card hold each side's
	/// current battle card and start as nullCard.
	/// </summary>
	public card nullCard, player1Card, player2Card;
	
	//-----------VISUALS
	public bool effectSearch;
	/// <summary>
	/// The field card awaiting a target, kept so cancelCard can return it to the hand. It is
	/// replaced by a fresh "null" card after each search.
	/// </summary>
	public card searchingCard;
	/// <summary>
	/// These flags keep OnGUI from sliding the cancel button and the choose label in again on every
	/// frame of a search.
	/// </summary>
	public bool showingCancel, showingLabel;
	//-----------END VISUALS
	
	public GUIStyle handStyle;
	
	private float varX;
	
	/// <summary>
	/// Makes the opening shuffle and five draws happen once, on the first OnGUI call.
	/// </summary>
	public bool cardsDrawn;
	
	public AudioClip cardPopSound;
	
	/// <summary>
	/// Handlers that keep their card in activeCards run every frame, so these flags limit their
	/// particles to one per side per combat. Update clears them when combat.combatEnd is true.
	/// </summary>
	public bool attackerParticleCreated, defenderParticleCreated;
	
//-----------HAND SIZE CONTROL
	public int handSize, handLimit;	
//-----------END HAND SIZE CONTROL
	
	// Use this for initialization
	void Start ()
	{	
		// player has to be read before the deck branch below, which picks this side's cards by it.
		gameManager =  GameObject.Find("gameManager").GetComponent<gameManagerScript>();
		player = gameManager.playerNo;
		combat = GameObject.Find("gameManager").GetComponent<combatManager>();
		
		if (player == 1)
		{
			otherPlayer = 2;
		}
		else
		{
			otherPlayer = 1;
		}
		
		// Start replaces these lists with new empty ones, so any Inspector contents for them are
		// discarded.
		cards = new List<card>();
		deck = new List<card>();
		newCardImages = new List<Sprite>();
		
		//-----------VISUAL
		activeCards = new List<card>();
		
		showTimer = 0;
		showCards = false;
		
		//We'll use this as a default null card
		nullCard = new card("null", "null", 0, 0, -1);

		// Both battle slots start at the null sentinel, so OnGUI adds nothing to activeCards until
		// setBattleCard fills them.
		player1Card = nullCard;
		player2Card = nullCard;
		
		effectSearch = false;
		searchingCard = new card("null", "null", 0, 0, -1);
		
		showingCancel = false;
		showingLabel = false;
		//-----------END VISUAL
		
		cardsPlayed = 0;
		
		//Create cards of different levels
		//LEGENDS CARDS
		cards.Add(new card("Aegis", "battle", 1, 1, 0));
		// Arguments are name, type ("battle" or "field"), owner, level and picture, the same order
		// activateCard sends over the network. The picture number indexes newCardImages and
		// differs from the position in this list: Helpful Elves sits at position 10 but uses
		// picture 20.
		cards.Add(new card("Mjolnir", "battle", 1, 3, 1));
		cards.Add(new card("Odin's Trial", "battle", 1, 3, 2));
		cards.Add(new card("Medusa's Gaze", "battle", 1, 2, 3));
		cards.Add(new card("Nemean Lion", "battle", 1, 1, 4));
		cards.Add(new card("Hephaestus' Weapons", "field", 1, 2, 5));
		cards.Add(new card("Greased Wheels", "field", 1, 2, 6));
		cards.Add(new card("Barbed Armour", "field", 1, 2, 7));
		cards.Add(new card("Pandora's Box", "field", 1, 1, 8));
		cards.Add(new card("Gleipnir", "field", 1, 2, 9));
		
		cards.Add(new card("Helpful Elves", "battle", 1, 2, 20));
		cards.Add(new card("Gae Bolg", "battle", 1, 1, 21));
		cards.Add(new card("Magic Carpet", "field", 1, 1, 22));
		cards.Add(new card("Herme's Sandals", "field", 1, 1, 23));
		
		cards.Add(new card("Rally", "field", 1, 1, 28));
		cards.Add(new card("Sharpen", "field", 1, 0, 29));
		cards.Add(new card("Order", "field", 1, 1, 30, 2));
		cards.Add(new card("Medic", "field", 1, 1, 32, 3));
		
		cards.Add(new card("Evacuate", "field", 1, 0, 35));
		
		//FAIRY TALE CARDS
		cards.Add(new card("Shield of Virtue", "battle", 2, 1, 10));
		cards.Add(new card("Heroic Stand", "battle", 2, 3, 11));
		cards.Add(new card("Fairy's Protective Charm", "battle", 2, 1, 12));
		cards.Add(new card("Gothel's Vanity", "battle", 2, 2, 13));
		cards.Add(new card("Sword of Truth", "field", 2, 2, 14));
		cards.Add(new card("Glass Slippers", "field", 2, 1, 15));
		cards.Add(new card("Poison Apple", "field", 2, 3, 16));
		cards.Add(new card("Thumbelina's Advantage", "field", 2, 1, 17));
		cards.Add(new card("Hot Porridge", "field", 2, 2, 18));
		cards.Add(new card("Porridge Just Right", "field", 2, 1, 19));
		
		cards.Add(new card("Porridge Too Hot", "field", 2, 1, 24));
		cards.Add(new card("Porridge Too Cold", "field", 2, 1, 25));
		cards.Add(new card("Pixie Dust", "field", 2, 1, 26));
		cards.Add(new card("Cry Wolf", "field", 2, 1, 27));
		
		cards.Add(new card("Banquet", "field", 2, 0, 31));
		cards.Add(new card("Road Block", "field", 2, 1, 33));
		cards.Add(new card("Witch's Curse", "field", 2, 1, 34));
		cards.Add(new card("Sea Witch's Bargain", "field", 2, 1, 36, 3));	
		
		cards.Add(new card("Happily Ever After", "field", 2, 5, 37));
		cards.Add(new card("Ragnarok", "field", 1, 5, 38));
		
		// Indices here are positions in cards, not picture numbers. Player 1 gets two copies of
		// positions 0-12 and 14-18 plus one Ragnarok, 37 cards all owned by 1. Player 2 gets two
		// copies of positions 19-30 and 33-36 plus one Happily Ever After, 33 cards all owned by
		// 2.
		if (player == 1)
		{
			deck.Add(cards[0]);
			deck.Add(cards[0]);
			deck.Add(cards[1]);
			deck.Add(cards[1]);
			deck.Add(cards[2]);
			deck.Add(cards[2]);
			deck.Add(cards[3]);
			deck.Add(cards[3]);
			deck.Add(cards[4]);
			deck.Add(cards[4]);
			deck.Add(cards[5]);
			deck.Add(cards[5]);
			deck.Add(cards[6]);
			deck.Add(cards[6]);
			deck.Add(cards[7]);
			deck.Add(cards[7]);
			deck.Add(cards[8]);
			deck.Add(cards[8]);
			deck.Add(cards[9]);
			deck.Add(cards[9]);
			deck.Add(cards[10]);
			deck.Add(cards[10]);
			deck.Add(cards[11]);
			deck.Add(cards[11]);
			deck.Add(cards[12]);
			deck.Add(cards[12]);
			deck.Add(cards[14]);
			deck.Add(cards[14]);
			deck.Add(cards[15]);
			deck.Add(cards[15]);
			deck.Add(cards[16]);
			deck.Add(cards[16]);
			deck.Add(cards[17]);
			deck.Add(cards[17]);
			deck.Add(cards[18]);
			deck.Add(cards[18]);
			
			
			
			deck.Add(cards[38]);
		}
		else
		{
			deck.Add(cards[19]);
			deck.Add(cards[19]);
			deck.Add(cards[20]);
			deck.Add(cards[20]);
			deck.Add(cards[21]);
			deck.Add(cards[21]);
			deck.Add(cards[22]);
			deck.Add(cards[22]);
			deck.Add(cards[23]);
			deck.Add(cards[23]);
			deck.Add(cards[24]);
			deck.Add(cards[24]);
			deck.Add(cards[25]);
			deck.Add(cards[25]);
			deck.Add(cards[26]);
			deck.Add(cards[27]);
			deck.Add(cards[26]);
			deck.Add(cards[27]);
			deck.Add(cards[28]);
			deck.Add(cards[28]);
			deck.Add(cards[29]);
			deck.Add(cards[29]);
			deck.Add(cards[30]);
			deck.Add(cards[30]);
			deck.Add(cards[33]);
			deck.Add(cards[33]);
			deck.Add(cards[34]);
			deck.Add(cards[34]);
			deck.Add(cards[35]);
			deck.Add(cards[35]);
			deck.Add(cards[36]);
			deck.Add(cards[36]);
			deck.Add(cards[37]);
			
		}
		
		// The order of these calls fixes each sprite's index. The trailing numbers are the picture
		// numbers that boolUpdate and displayCard also use, for example 15 for Glass Slippers.
		newCardImages.Add(aegisImage); // Card 00
		newCardImages.Add(mjolnirImage); // Card 01
		newCardImages.Add(odinsImage); // Card 02
		newCardImages.Add(medusaImage); // Card 03
		newCardImages.Add(nemeanImage); // Card 04
		newCardImages.Add(hephaestusImage); // Card 05
		newCardImages.Add(boostImage); // Card 06
		newCardImages.Add(barbedImage); // Card 07		
		newCardImages.Add(pandoraImage); // Card 08
		newCardImages.Add(gleipnirImage); // Card 09
		
		newCardImages.Add(shieldImage); // Card 10
		newCardImages.Add(heroicImage); // Card 11
		newCardImages.Add(fairyImage); // Card 12
		newCardImages.Add(gothelImage); // Card 13
		newCardImages.Add(truthImage); // Card 14
		newCardImages.Add(glassImage); // Card 15
		newCardImages.Add(appleImage); // Card 16
		newCardImages.Add(thumbleImage); // Card 17
		newCardImages.Add(hotImage); // Card 18
		newCardImages.Add(porridgeImage); // Card 19
		
		newCardImages.Add(elvesImage); // Card 20
		newCardImages.Add(bolgImage); // Card 21
		newCardImages.Add(carpetImage); // Card 22
		newCardImages.Add(hermesImage); // Card 23

		newCardImages.Add(tooHotImage); // Card 24
		newCardImages.Add(tooColdImage); // Card 25
		newCardImages.Add(pixieImage); // Card 26
		newCardImages.Add(wolfImage); // Card 27

		newCardImages.Add(rallyImage); // Card 28
		newCardImages.Add(sharpenImage); // Card 29
		newCardImages.Add(orderImage); // Card 30
		newCardImages.Add(banquetImage); // Card 31
		
		newCardImages.Add(medicImage); // Card 32
		newCardImages.Add(blockImage); // Card 33
		newCardImages.Add(witchCurseImage); // Card 34
		newCardImages.Add(evacuateImage); // Card 35
		newCardImages.Add(seaWitchImage); // Card 36

		newCardImages.Add(everAfterImage); // Card 37
		newCardImages.Add(ragnarokImage); // Card 38
	}
	
	// Update is called once per frame
	void Update () 
	{	
		
//------------HAND SIZE
		if (GameObject.Find("handPanel"))
		{
			// The child count of handPanel also includes any placeholders that drawCardv2 has
			// reserved for cards still flying in.
			handSize = GameObject.Find("handPanel").transform.childCount;
			length = handSize;
		}
//------------END HAND SIZE
		
//-----------VISUAL		
		if (activeCards.Count > 0)
		{
			// Effects are polled only while something is active.
			runActiveCards();
		}
		
//-----------MORALE BANK
		if (gameManager.myMoraleMeter >= 10)
		{
			// Morale is banked in steps of 10, at most once per meter per frame: a meter at 13
			// drops to 3 this frame, while one at 23 drops to 13 now and to 3 on the next frame.
			gameManager.myMoraleMeter -= 10;
		}
		
		if (gameManager.theirMoraleMeter >= 10)
		{
			gameManager.theirMoraleMeter -= 10;
		}
		
		if (combat.combatEnd == true)
		{
			// Resetting the flags here lets the next combat spawn its particles again.
			attackerParticleCreated = false;
			defenderParticleCreated = false;
		}
	}
	
	/// <summary>
	/// Besides drawing, OnGUI carries three pieces of logic: putting revealed battle cards into
	/// play, showing the target controls during a search, and the one-time opening deal.
	/// </summary>
	void OnGUI ()
	{
		GUI.enabled = true;
		GUI.skin.button.wordWrap = true;
		
		//Put the battle cards into play after a short delay
		if (showCards)
		{
			// Battle cards wait one second after showTimer. If both sides played "blank" there is
			// nothing to show, and play goes on at once.
			if ((showTimer + 1 <= Time.time) || (player1Card.name == "blank" && player2Card.name == "blank"))
			{
				// A "blank" card or the null sentinel has no effect, so only real battle cards go
				// into activeCards.
				if (player1Card.name != "blank" && player1Card.name != nullCard.name)
				{
					activeCards.Add(player1Card);
				}
				
				if (player2Card.name != "blank" && player2Card.name != nullCard.name)
				{
					activeCards.Add(player2Card);
				}
				
				// Setting confirmation tells combatManager the cards are in. The virtue, Medusa
				// and Nemean handlers keep their card active until confirmation goes back to null.
				combat.confirmation = "yes";
				
				// Clearing showCards makes this block run once per reveal.
				showCards = false;
			}
		}
		
//-----------END VISUAL
		
		if (effectSearch)
		{
			// dontTouch stays raised for the whole search and is lowered by boolUpdate or
			// cardCancelled.
			gameManager.dontTouch = true;
			
			// textStyle is the same GUIStyle object as gameManager.gameFinish, so the colour is
			// set on that shared style: blue on player 1's turn, red otherwise.
			GUIStyle textStyle = gameManager.gameFinish;
			if (gameManager.playerTurn == 1)
			{
				textStyle.normal.textColor = Color.blue;
			}
			else
			{
				textStyle.normal.textColor = Color.red;
			}
			
			// Only the client whose turn it is gets the cancel button and the choose label, and
			// each slides in once per search.
			if (player == gameManager.playerTurn)
			{
				if (!showingCancel)
				{
				GameObject.Find("guiManager").GetComponent<guiManager>().cancelCardButton.MoveIn();
				showingCancel = true;
				}
				
				if (!showingLabel)
				{
				GameObject.Find("guiManager").GetComponent<guiManager>().chooseLabel.MoveIn();
				showingLabel = true;
				}
			}
		}
		
		if (!cardsDrawn)
		{
			shuffle();
			for (int i = 0; i < 5; i++)
			{
				// Each coroutine waits 0.1 s before taking deck[0], so the five start together and
				// take cards in order. With fewer than five cards left, the extra ones log "No
				// cards left.".
				StartCoroutine(drawCardv2());
			}
			cardsDrawn = true;
		}
	}
	
	/// <summary>
	/// Instant draw. It moves the top deck card into cards and builds its hand object directly
	/// under handPanel, without the animation of drawCardv2. An empty deck does nothing.
	/// </summary>
	public void drawCard()
	{
		if (deck.Count > 0)
		{
			var tempCard = deck[0];
			deck.RemoveAt(0);
			cards.Add(tempCard);
			
			GameObject card = Instantiate(cardObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			card.GetComponent<cardScript>().thisCard = tempCard;
			card.GetComponent<Image>().sprite = newCardImages[tempCard.picture];
			card.transform.parent = GameObject.Find("handPanel").transform;
		}
	}
	
	/// <summary>
	/// Animated draw. The card appears under its side's deck pile while an empty placeholder of the
	/// same preferred size holds its slot in handPanel. After one second the card either flies into
	/// that slot or, if the hand is over the limit, goes to burnCard.
	/// </summary>
	public IEnumerator drawCardv2()
	{
		yield return new WaitForSeconds(0.1f);
		
		if (deck.Count > 0)
		{
			card tempCard = deck[0];
			deck.RemoveAt(0);
			cards.Add(tempCard);
			
			//Create the card and set the parent.
			GameObject thisCard = Instantiate(cardObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			thisCard.GetComponent<cardScript>().thisCard = tempCard;
			thisCard.GetComponent<Image>().sprite = newCardImages[tempCard.picture];
			if (tempCard.owner == 1)
			{
				// Owner 1 cards start on legendDeck and all others on fairyDeck.
				thisCard.transform.parent = GameObject.Find("legendDeck").transform;
			}
			else
			{
				thisCard.transform.parent = GameObject.Find("fairyDeck").transform;
			}
			
			GameObject placeholder = new GameObject();
			placeholder.transform.position = new Vector3(0f,0f,0f);
			// The placeholder is made a layout child of handPanel, so the hand's layout opens a
			// gap for the incoming card.
			placeholder.transform.SetParent(GameObject.Find("handPanel").transform);
			if (tempCard.owner == 1)
			{
				// Owner 1 cards take the first slot of the hand; all others go to the end.
				placeholder.transform.SetSiblingIndex(0);
			}
			
			//Create a layout element to reserve a space for the transition to occur into the parent.
			LayoutElement le = placeholder.AddComponent<LayoutElement>();
			le.preferredWidth = thisCard.GetComponent<LayoutElement>().preferredWidth;
			le.preferredHeight = thisCard.GetComponent<LayoutElement>().preferredHeight;
			// Zero flexible size keeps the gap at exactly the card's preferred size.
			le.flexibleHeight = 0;
			le.flexibleWidth = 0;
			
			
			//Wait and then reparent.
			yield return new WaitForSeconds(1f);
			
			// ignoreLayout stops any layout on the new parent from positioning the card while it
			// travels.
			thisCard.GetComponent<LayoutElement>().ignoreLayout = true;
			// Moving the card to its parent's parent lifts it out of the deck pile.
			thisCard.transform.parent = thisCard.transform.parent.parent;
			
			//-----------HAND SIZE CONTROL-----------
			if (handSize > handLimit)
			{
				// The card is kept only while handPanel's children, including this placeholder,
				// number at most handLimit. With a handLimit of 7, a hand of 6 keeps the new card
				// and a hand of 7 burns it.
				StartCoroutine(burnCard(thisCard));
				
				// The placeholder is removed at once, so the hand closes its gap while the burn
				// plays.
				Destroy(placeholder);
			}
			else
			{
				float elapsedTime = 0f;
				float moveTime = 0.6f;
				while (elapsedTime < moveTime)
				{
					// Each frame moves the card by a fraction elapsed/0.6 of the distance still
					// left. The card nears the slot without landing exactly, and the reparent
					// below snaps it into place.
					thisCard.transform.position = Vector3.Lerp(thisCard.transform.position, placeholder.transform.position, elapsedTime / moveTime);
					elapsedTime += Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}
				
				thisCard.GetComponent<LayoutElement>().ignoreLayout = false;
				
				thisCard.transform.parent = GameObject.Find("handPanel").transform;
				
				// Copying the placeholder's sibling index puts the card exactly where the gap was,
				// even if other cards arrived in the meantime.
				thisCard.transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
				
				Destroy(placeholder);
			}
			//-----------END HAND SIZE CONTROL-----------
		}
		else
		{
			Debug.Log("No cards left.");
		}
	}
	
	//-----------HAND SIZE-----------
	public IEnumerator burnCard(GameObject thisCard)
	{
		// Discards an over-limit card. It glides toward confirmButton for 0.6 s, and then its
		// Image is swapped for the mesh on child 1 showing the same texture. After one more
		// second, _SliceAmount rises from 0 in steps of 0.02 per frame, about 50 frames, before
		// the object is destroyed.
		float elapsedTime = 0f;
		float moveTime = 0.6f;
		while (elapsedTime < moveTime)
		{
			// confirmButton's position is read every frame, so the card follows the button if it
			// moves.
			thisCard.transform.position = Vector3.Lerp(thisCard.transform.position, GameObject.Find("confirmButton").transform.position, elapsedTime / moveTime);
			elapsedTime += Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		float sliceAmount = 0.0f;
		
		Texture tex = thisCard.GetComponent<Image>().sprite.texture;
		
		thisCard.transform.GetChild(1).GetComponent<MeshRenderer>().enabled = true;
		
		
		// The mesh's material gets the texture behind the card sprite, so the dissolve shows the
		// card face.
		thisCard.transform.GetChild(1).GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
		
		// Hiding the UI Image leaves only the mesh copy visible.
		thisCard.GetComponent<Image>().enabled = false;
	
		yield return new WaitForSeconds(1f);
		
		while (sliceAmount < 1.0f)
		{
			thisCard.transform.GetChild(1).GetComponent<Renderer>().material.SetFloat("_SliceAmount", sliceAmount);
			
			sliceAmount += .02f;
			
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(thisCard);
	}
	
	/// <summary>
	/// Plays card c from this client's hand. The card is sent as plain values because the receiving
	/// RPC rebuilds it. Field cards start a target search through addActiveCard, while battle cards
	/// go to setBattleCard and this side's waiting label slides in. The card then leaves cards and
	/// cardsPlayed goes up.
	/// </summary>
	public void activateCard(card c)
	{
		GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().displaySkip(false);
		
		combat.once = false;
		
		if (c.type == "field")
		{
			// PhotonTargets.All runs addActiveCard on every client, this one included.
			gameObject.GetComponent<PhotonView>().RPC("addActiveCard", PhotonTargets.All, c.name, c.type, c.owner, c.level, c.picture);
		}
		else
		{		
		gameObject.GetComponent<PhotonView>().RPC("setBattleCard", PhotonTargets.All, c.name, c.type, c.owner, c.level, c.picture);
		
		if (player == 1)
		{
			GameObject.Find("guiManager").GetComponent<guiManager>().legendsWaitingLabel.MoveIn(eGUIMove.Self);
		}
		else
		{
			GameObject.Find("guiManager").GetComponent<guiManager>().fairyWaitingLabel.MoveIn(eGUIMove.Self);
		}
		}
		
		GetComponent<AudioSource>().PlayOneShot(cardPopSound);
		
		Debug.Log("Card played: " + c.name);
		
		cardsPlayed++;
		// The card leaves the hand here, so a cancelled field card has to be added back, which
		// cancelCard does from searchingCard.
		cards.Remove(c);		
	}
	
	/// <summary>
	/// Runs on every client. The card is rebuilt from the sent values, so activeCards holds a new
	/// object, not the one from the hand. A "field" type starts the target search that OnGUI and
	/// the dig handlers depend on.
	/// </summary>
	[PunRPC] public void addActiveCard(string n, string t, int o, int l, int p)
	{
		card tempCard = new card(n, t, o, l, p);
		activeCards.Add(tempCard);
		
		if (t == "field")
		{
			effectSearch = true;
		}
	}
	
	/// <summary>
	/// Fills the owner's battle slot and shows its sprite on the GUI battle card; an owner other
	/// than 1 or 2 changes nothing. The card reaches activeCards only later, when OnGUI reveals it.
	/// </summary>
	[PunRPC] public void setBattleCard(string n, string t, int o, int l, int p)
	{
		card tempCard = new card(n, t, o, l, p);
		
		if (o == 1)
		{
			player1Card = tempCard;
			GameObject.Find("guiManager").GetComponent<guiManager>().legendBattleCard.GetComponent<Image>().sprite = newCardImages[p];
		}
		else if (o == 2)
		{
			player2Card = tempCard;
			GameObject.Find("guiManager").GetComponent<guiManager>().fairyBattleCard.GetComponent<Image>().sprite = newCardImages[p];
		}
	}
	
	/// <summary>
	/// Gives each active card one pass of searchForEffects per frame until some handler removes a
	/// card.
	/// </summary>
	public void runActiveCards()
	{
		foreach (card c in activeCards)
		{
			int activeCount = activeCards.Count;
			
			searchForEffects(c);
			
			//Stop once a card has left the list, it can't be iterated further
			if (activeCards.Count != activeCount)
			{
				// A List enumerator throws once its list changes, so the pass ends at the first
				// removal and the remaining cards are handled on later frames.
				return;
			}
		}
	}
	
	/// <summary>
	/// Dispatches on the card name, so names must match the catalogue in Start exactly. A name with
	/// no branch here stays in activeCards and is checked again every frame. Heroic Stand only
	/// leaves once combat has no attacker or no defender.
	/// </summary>
	void searchForEffects(card c)
	{
		if (c.name == "Shield of Virtue")
		{	
			virtue(c);
		}
		
		else if (c.name == "Medusa's Gaze")
		{
			digMedusa(c);
		}
		
		else if (c.name == "Gae Bolg")
		{
			digBolg(c);
		}
		
		else if (c.name == "Nemean Lion")
		{
			digNemean(c);
		}
		
		else if (c.name == "Gothel's Vanity")
		{
			digGothel(c);
		}
		
		else if (c.name == "Mjolnir")
		{
			digMjolnir(c);
		}
		
		else if (c.name == "Sharpen")
		{
			digSharpen(c);
		}
		
		else if (c.name == "Sea Witch's Bargain")
		{
			digBargain(c);
		}
		
		else if (c.name == "Witch's Curse")
		{
			digWitch(c);
		}
		
		else if (c.name == "Order")
		{
			digOrder(c);
		}
		
		else if (c.name == "Helpful Elves")
		{
			digElves(c);
		}
		
		else if (c.name == "Odin's Trial")
		{
			digOdins(c);
		}
		
		else if (c.name == "Heroic Stand")
		{
			if (combat.attacker == null || combat.defender == null)
			{
				activeCards.Remove(c);
			}
		}
		
		else if (c.name == "Hephaestus' Weapons")
		{
			digHeph(c);
		}
		
		else if (c.name == "Sword of Truth")
		{
			digSword(c);
		}
		
		else if (c.name == "Fairy's Protective Charm")
		{
			digCharm(c);
		}
		
		else if (c.name == "Aegis")
		{
			digAegis(c);
		}
		
		else if (c.name == "Porridge Just Right")
		{
			digPorridge(c);
		}
		
		else if (c.name == "Porridge Too Cold")
		{
			digCold(c);
		}
		
		else if (c.name == "Porridge Too Hot")
		{
			digHot(c);
		}
		
		else if (c.name == "Medic")
		{
			digMedic(c);
		}
		
		else if (c.name == "Poison Apple")
		{
			digApple(c);
		}
		
		else if (c.name == "Gleipnir")
		{
			digGleipnir(c);
		}
		
		else if (c.name == "Glass Slippers")
		{
			digGlass(c);
		}
		
		else if (c.name == "Evacuate")
		{
			digEvacuate(c);
		}
		
		else if (c.name == "Thumbelina's Advantage")
		{
			digThumble(c);
		}
		
		else if (c.name == "Magic Carpet")
		{
			digCarpet(c);
		}
		
		else if (c.name == "Pandora's Box")
		{
			digPandora(c);
		}
		
		else if (c.name == "Rally")
		{
			digRally(c);
		}
		
		else if (c.name == "Banquet")
		{
			digBanquet(c);
		}
		
		else if (c.name == "Hot Porridge")
		{
			digHotPorridge(c);
		}
		
		else if (c.name == "Happily Ever After")
		{
			digEvAft(c);
		}
		
		else if (c.name == "Ragnarok")
		{
			digRag(c);
		}
		
		else if (c.name == "Road Block")
		{
			digRoad(c);
		}
		
		else if (c.name == "Barbed Armour")
		{
			digBarbed(c);
		}
		
		else if (c.name == "Greased Wheels")
		{
			digGreased(c);
		}
	}
	
	/// <summary>
	/// Every battle handler uses the same test. The first branch is taken when the card's owner is
	/// the player whose turn it is, and that side is treated as the attacker. Mjolnir marks the
	/// opposing unit while its particle plays at the owner's unit, and the card leaves on its first
	/// pass.
	/// </summary>
	void digMjolnir(card c) 
	{
		if ((c.owner == player && player == gameManager.playerTurn) || (c.owner == otherPlayer && otherPlayer == gameManager.playerTurn))
		{
			combat.defender.GetComponent<combatScript>().mjolnir = true;
			
			GameObject particle = CFX_SpawnSystem.GetNextObject(mjolnirParticle);
			particle.transform.position = combat.attacker.transform.position;
			particle.AddComponent("endCombatDestroy");
		}
		else
		{
			combat.attacker.GetComponent<combatScript>().mjolnir = true;
			
			GameObject particle = CFX_SpawnSystem.GetNextObject(mjolnirParticle);
			particle.transform.position = combat.defender.transform.position;
			particle.AddComponent("endCombatDestroy");
		}
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Only spawns a particle over the owner's unit. The flag prevents repeat spawns, because this
	/// card returns here every frame until combat.confirmation is null.
	/// </summary>
	void virtue (card c)
	{
		if ((c.owner == player && player == gameManager.playerTurn) || (c.owner == otherPlayer && otherPlayer == gameManager.playerTurn))
		{
			if (!attackerParticleCreated)
			{
				GameObject particle = CFX_SpawnSystem.GetNextObject(fairyParticle);
				particle.transform.position = combat.attacker.transform.position;
				particle.AddComponent("endCombatDestroy");
				attackerParticleCreated = true;
			}
		}
		else if (!defenderParticleCreated)
		{
			GameObject particle = CFX_SpawnSystem.GetNextObject(fairyParticle);
			particle.transform.position = combat.defender.transform.position;
			particle.AddComponent("endCombatDestroy");
			defenderParticleCreated = true;
		}
		
		if (combat.confirmation == null)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Works like virtue, with the Medusa particle: no combat flag is set here, and the card stays
	/// until confirmation is cleared.
	/// </summary>
	void digMedusa (card c)
	{
		if ((c.owner == player && player == gameManager.playerTurn) || (c.owner == otherPlayer && otherPlayer == gameManager.playerTurn))
		{
			if (!attackerParticleCreated)
			{
				GameObject particle = CFX_SpawnSystem.GetNextObject(medusaParticle);
				particle.transform.position = combat.attacker.transform.position;
				particle.AddComponent("endCombatDestroy");
				attackerParticleCreated = true;
			}
		}
		else if (!defenderParticleCreated)
		{
			GameObject particle = CFX_SpawnSystem.GetNextObject(medusaParticle);
			particle.transform.position = combat.defender.transform.position;
			particle.AddComponent("endCombatDestroy");
			defenderParticleCreated = true;
		}
		
		if (combat.confirmation == null)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// gae is set on the owner's own unit together with the particle, so only while that side's
	/// particle flag is still clear. The card is removed on its first pass either way.
	/// </summary>
	void digBolg (card c)
	{
		if ((c.owner == player && player == gameManager.playerTurn) || (c.owner == otherPlayer && otherPlayer == gameManager.playerTurn))
		{
			if (!attackerParticleCreated)
			{
				combat.attacker.GetComponent<combatScript>().gae = true;
				
				GameObject particle = CFX_SpawnSystem.GetNextObject(bulgParticle);
				particle.transform.position = combat.attacker.transform.position;
				particle.AddComponent("endCombatDestroy");
				attackerParticleCreated = true;
			}
		}
		else if (!defenderParticleCreated)
		{
			combat.defender.GetComponent<combatScript>().gae = true;
			
			GameObject particle = CFX_SpawnSystem.GetNextObject(bulgParticle);
			particle.transform.position = combat.defender.transform.position;
			particle.AddComponent("endCombatDestroy");
			defenderParticleCreated = true;
		}
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Works like virtue, with the Nemean particle; the card stays until confirmation is null.
	/// </summary>
	void digNemean (card c)
	{
		if ((c.owner == player && player == gameManager.playerTurn) || (c.owner == otherPlayer && otherPlayer == gameManager.playerTurn))
		{
			if (!attackerParticleCreated)
			{
				GameObject particle = CFX_SpawnSystem.GetNextObject(nemeanParticle);
				particle.transform.position = combat.attacker.transform.position;
				particle.AddComponent("endCombatDestroy");
				attackerParticleCreated = true;
			}
		}
		else if (!defenderParticleCreated)
		{
			GameObject particle = CFX_SpawnSystem.GetNextObject(nemeanParticle);
			particle.transform.position = combat.defender.transform.position;
			particle.AddComponent("endCombatDestroy");
			defenderParticleCreated = true;
		}
		
		if (combat.confirmation == null)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Marks the opposing unit with gothels whatever the particle flags say. The particle plays at
	/// the owner's unit once per side.
	/// </summary>
	void digGothel (card c)
	{
		if ((c.owner == player && player == gameManager.playerTurn) || (c.owner == otherPlayer && otherPlayer == gameManager.playerTurn))
		{
			combat.defender.GetComponent<combatScript>().gothels = true;
			
			if (!attackerParticleCreated)
			{
				GameObject particle = CFX_SpawnSystem.GetNextObject(gothelParticle);
				particle.transform.position = combat.attacker.transform.position;
				particle.AddComponent("endCombatDestroy");
				attackerParticleCreated = true;
			}
		}
		else
		{
			combat.attacker.GetComponent<combatScript>().gothels = true;
			
			if (!defenderParticleCreated)
			{
				GameObject particle = CFX_SpawnSystem.GetNextObject(gothelParticle);
				particle.transform.position = combat.defender.transform.position;
				particle.AddComponent("endCombatDestroy");
				defenderParticleCreated = true;
			}
		}
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Targeted handler, run every frame during the search. It records its card as searchingCard
	/// for cancelCard, and only on the owner's client does a left click cast a ray from Main
	/// Camera. A unit of the owner's side is broadcast to boolUpdate as "sharpen"; any other unit
	/// plays the error sound and the search goes on.
	/// </summary>
	void digSharpen (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					// Clicking a tile that holds a unit counts as clicking that unit.
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner)
						{
							// The unit is identified to the other clients by its PhotonView
							// viewID.
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "sharpen", true);
						}
						else
						{
							playErrorSound();
						}
					}
					else
					{}
				}
			}
		}
		
		// The other client runs this handler too but never reads input. Its copy waits for the
		// effectSearch reset that the boolUpdate or cardCancelled RPC brings, and then leaves.
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Same flow as digSharpen, but only a unit of the owner's side that has not attacked yet is
	/// accepted, as "bargain".
	/// </summary>
	void digBargain (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner && !rayTarget.transform.GetComponent<unitDetails>().hasAttacked)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "bargain", true);
						}
						else
						{
							playErrorSound();
						}
					}
					else
					{}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Only a unit of the other side is accepted, broadcast as "witchCurse".
	/// </summary>
	void digWitch (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player != c.owner)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "witchCurse", true);
						}
						else
						{
							playErrorSound();
						}
					}
					else
					{}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Any unit of the owner's side is accepted, broadcast as "order".
	/// </summary>
	void digOrder (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "order", true);
						}
						else
						{
							playErrorSound();
						}
					}
					else
					{}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}	
	}
	
	/// <summary>
	/// Like digMjolnir, this marks the opposing unit (here with elves), plays the particle at the
	/// owner's unit and removes the card at once.
	/// </summary>
	void digElves (card c)
	{
		if (c.owner == player && player == gameManager.playerTurn || c.owner == otherPlayer && otherPlayer == gameManager.playerTurn)
		{
			combat.defender.GetComponent<combatScript>().elves = true;
			
			GameObject card = CFX_SpawnSystem.GetNextObject(elvesParticle);
			card.transform.position = combat.attacker.transform.position;
			card.AddComponent("endCombatDestroy");
		}
		else
		{
			combat.attacker.GetComponent<combatScript>().elves = true;
			
			GameObject card = CFX_SpawnSystem.GetNextObject(elvesParticle);
			card.transform.position = combat.defender.transform.position;
			card.AddComponent("endCombatDestroy");
		}
			
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Halves the health of the owner's own unit and adds the lost half to that side's extra combat
	/// damage: health 8 adds 4 and leaves 4. A unit at health 1 or less keeps its health, but the
	/// particle still plays.
	/// </summary>
	void digOdins (card c)
	{
		if ((c.owner == player && player == gameManager.playerTurn) || (c.owner == otherPlayer && otherPlayer == gameManager.playerTurn))
		{
			if (combat.attacker.GetComponent<unitDetails>().health > 1)
			{
				combat.attackerExtraDamge += (combat.attacker.GetComponent<unitDetails>().health/2);
				combat.attacker.GetComponent<unitDetails>().health = (combat.attacker.GetComponent<unitDetails>().health/2);
			}
			
			GameObject particle = CFX_SpawnSystem.GetNextObject(odinsParticle);
			particle.transform.position = combat.attacker.transform.position;
			particle.AddComponent("endCombatDestroy");
		}
		else
		{
			if (combat.defender.GetComponent<unitDetails>().health > 1)
			{
				combat.defenderExtraDamage += (combat.defender.GetComponent<unitDetails>().health/2);
				combat.defender.GetComponent<unitDetails>().health = (combat.defender.GetComponent<unitDetails>().health/2); 
			}
			
			GameObject particle = CFX_SpawnSystem.GetNextObject(odinsParticle);
			particle.transform.position = combat.defender.transform.position;
			particle.AddComponent("endCombatDestroy");
		}
			
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Sets fairyCharm on the owner's own unit, plays the fairy particle there and removes the
	/// card.
	/// </summary>
	void digCharm (card c)
	{
		if (c.owner == player && player == gameManager.playerTurn || c.owner == otherPlayer && otherPlayer == gameManager.playerTurn)
		{
			combat.attacker.GetComponent<combatScript>().fairyCharm = true;
			
			GameObject tempCard = CFX_SpawnSystem.GetNextObject(fairyParticle);
			tempCard.transform.position = combat.attacker.transform.position;
			tempCard.AddComponent("endCombatDestroy");
		}
		else
		{
			combat.defender.GetComponent<combatScript>().fairyCharm = true;
		
			GameObject tempCard = CFX_SpawnSystem.GetNextObject(fairyParticle);
			tempCard.transform.position = combat.defender.transform.position;
			tempCard.AddComponent("endCombatDestroy");
		}
			
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Sets aegis on the owner's own unit with its particle and removes the card.
	/// </summary>
	void digAegis (card c)
	{	
		if ((c.owner == player && player == gameManager.playerTurn) || (c.owner == otherPlayer && otherPlayer == gameManager.playerTurn))
		{
			combat.attacker.GetComponent<combatScript>().aegis = true;
			
			GameObject particle = CFX_SpawnSystem.GetNextObject(aegisParticle);
			particle.transform.position = combat.attacker.transform.position;
			particle.AddComponent("endCombatDestroy");
		}
		else
		{
			combat.defender.GetComponent<combatScript>().aegis = true;
			
			GameObject particle = CFX_SpawnSystem.GetNextObject(aegisParticle);
			particle.transform.position = combat.defender.transform.position;
			particle.AddComponent("endCombatDestroy");
		}
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Shows the card for five seconds, ends any search and raises combat.startPandora.
	/// </summary>
	void digPandora (card c)
	{	
		StartCoroutine(displayCard(5f, c.picture, c.owner));
		
		effectSearch = false;
		combat.startPandora = true;
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// A target passes if it is an unmoved unit of the owner's side, carries apple, or belongs to
	/// the other side. A unit that already has gleipnir fails with the error sound.
	/// </summary>
	void digGleipnir (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if ((rayTarget.transform.GetComponent<unitDetails>().player == c.owner && !rayTarget.GetComponent<unitMovement>().moved) || (rayTarget.transform.GetComponent<unitDetails>().apple || rayTarget.transform.GetComponent<unitDetails>().player != c.owner))
						{
							if (!rayTarget.transform.GetComponent<unitDetails>().gleipnir)
							{
								gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "gleipnir", true);
							}
							else
							{
								playErrorSound();
							}
						}
						else
						{
							playErrorSound();
						}
					}
					else
					{}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Any unit without glassSlipper qualifies, on either side. Clicking a unit that already has it
	/// does nothing and plays no error sound.
	/// </summary>
	void digGlass (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
   			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (!rayTarget.transform.GetComponent<unitMovement>().glassSlipper)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "glassSlipper", true);
						}
						else
						{
						}
					}
					else
					{}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// The target must not already be evacuating, must belong to the owner's side and must not have
	/// moved. Only the last two checks play the error sound.
	/// </summary>
	void digEvacuate (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit" && !rayTarget.transform.GetComponent<unitMovement>().evacuate)
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner && !rayTarget.transform.GetComponent<unitMovement>().moved)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "evacuate", true);
						}
						else
						{
							playErrorSound();
						}
					}
					else
					{}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Only an own unit without thumbelinaAdvantage is accepted.
	/// </summary>
	void digThumble (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner && !rayTarget.transform.GetComponent<combatScript>().thumbelinaAdvantage)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "thumbelina", true);
						}
						else
						{
							playErrorSound();
						}
					}
					else
					{}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Only an own unit without magicCarpet is accepted.
	/// </summary>
	void digCarpet (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner && !rayTarget.transform.GetComponent<combatScript>().magicCarpet)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "magicCarpet", true);
						}
						else
						{
							playErrorSound();
						}
					}
					else
					{}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Untargeted. Shows the card, ends the search and sets 3 bonus morale with a bonusTimer of 2.
	/// The field written depends on this client's player number, not on the card owner, so the two
	/// clients write different fields.
	/// </summary>
	void digRally (card c)
	{
		StartCoroutine(displayCard(5f, c.picture, c.owner));
		
		effectSearch = false;
		
		if (player == 1)
		{
			gameManager.GetComponent<gameManagerScript>().myBonusMorale = 3;
			gameManager.GetComponent<gameManagerScript>().bonusTimer = 2;
		}
		else
		{
			gameManager.GetComponent<gameManagerScript>().theirBonusMorale = 3;
			gameManager.GetComponent<gameManagerScript>().bonusTimer = 2;
		}
		
		activeCards.Remove(c);		
	}
	
	/// <summary>
	/// Adds 2 to a meter chosen by this client's number: myMoraleMeter on player 2's client and
	/// theirMoraleMeter on player 1's. The moraleRed display records the gain and is refreshed.
	/// </summary>
	void digBanquet (card c)
	{
		StartCoroutine(displayCard(5f, c.picture, c.owner));
		
		effectSearch = false;
		
		if (player == 2)
		{
			gameManager.GetComponent<gameManagerScript>().myMoraleMeter += 2;
		}
		else
		{
			gameManager.GetComponent<gameManagerScript>().theirMoraleMeter += 2;
		}
		
		GameObject.Find("moraleRed").GetComponent<moraleGUI>().gained += 2;
		StartCoroutine(GameObject.Find("moraleRed").GetComponent<moraleGUI>().updateGUI());
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Every unit of the owner's side that is not yet hot gets the flag, a status icon with
	/// endTurnDestroy and a particle half a unit below it; units already hot are skipped.
	/// </summary>
	void digHotPorridge (card c)
	{
		StartCoroutine(displayCard(5f, c.picture, c.owner));

		GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");

		foreach (GameObject unit in units)
		{
			if (unit.GetComponent<unitDetails>().player == c.owner)
			{
				if (!unit.GetComponent<combatScript>().hot)
				{
					unit.GetComponent<combatScript>().hot = true;
					
					GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
					// Status icons go under child index 2 of the unit's health bar object.
					// worldPositionStays false keeps the prefab's local layout.
					tempNode.transform.SetParent(unit.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
					tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = hotImage;
					tempNode.AddComponent("endTurnDestroy");
					
					GameObject particle = CFX_SpawnSystem.GetNextObject(hotParticle);
					particle.transform.position = unit.transform.position - new Vector3(0f, 0.5f, 0f);
				}
			}
		}
		
		effectSearch = false;

		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Only a unit of the other side is accepted, broadcast as "hot_porridge".
	/// </summary>
	void digHot (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
   		if (c.owner == player)
		{
   			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player != c.owner)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "hot_porridge", true);
						}
						else
						{
							playErrorSound();
						}
					}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Each living unit of the other side has its health saved in ragOriginalHealth, gets ragnarok
	/// set and drops to 1 health. A unit at 7 keeps 7 saved and is left at 1; units at 0 or below
	/// are not touched.
	/// </summary>
	void digRag (card c)
	{
		StartCoroutine(displayCard(5f, c.picture, c.owner));

		GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");

		foreach (GameObject unit in units)
		{
			if (unit.GetComponent<unitDetails>().player != c.owner)
			{
				if (unit.GetComponent<unitDetails>().health > 0)
				{
					unit.GetComponent<unitDetails>().ragnarok = true;
					
					// The health is saved before it is overwritten, so ragOriginalHealth holds the
					// real value.
					unit.GetComponent<unitDetails>().ragOriginalHealth = unit.GetComponent<unitDetails>().health;
					
					unit.GetComponent<unitDetails>().health = 1;
					
					GameObject tempNode = CFX_SpawnSystem.GetNextObject(tooHotParticle);
					tempNode.transform.position = unit.transform.position;
					
					GameObject particle = CFX_SpawnSystem.GetNextObject(ragnarokParticle);
					particle.transform.position = unit.transform.position + new Vector3(0f, 5f, 0f);
				}
			}
		}
		
		effectSearch = false;

		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Only an enemy unit without apple is accepted.
	/// </summary>
	void digApple (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
   		if (c.owner == player)
		{
   			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player != c.owner && !rayTarget.transform.GetComponent<unitDetails>().apple)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "apple", true);
						}
						else
						{
							playErrorSound();
						}
					}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Only a unit of the owner's side is accepted, broadcast as "cold_porridge".
	/// </summary>
	void digCold (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
   		if (c.owner == player)
		{
   			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "cold_porridge", true);
						}
						else
						{
							playErrorSound();
						}
					}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Only a unit of the owner's side is accepted, broadcast as "medic".
	/// </summary>
	void digMedic (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
		if (c.owner == player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "medic", true);
						}
						else
						{
							playErrorSound();
						}
					}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Only a unit of the owner's side is accepted, broadcast as "porridge".
	/// </summary>
	void digPorridge (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
   		if (c.owner == player)
		{
   			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "porridge", true);
						}
						else
						{
							playErrorSound();
						}
					}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Only an own unit without truth is accepted.
	/// </summary>
	void digSword (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
   		if (c.owner == player)
		{
   			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner && !rayTarget.GetComponent<combatScript>().truth)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate",PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "truth", true);
						}
						else
						{
							playErrorSound();
						}
					}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// The target must be the owner's, without hepAttack and without apple.
	/// </summary>
	void digHeph (card c)
	{
		if (searchingCard.name != c.name)
		{
			searchingCard = c;
		}
		
   		if (c.owner == player)
		{
   			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					GameObject rayTarget = hit.transform.gameObject;
					if (rayTarget.transform.tag == "Tile" && rayTarget.transform.GetComponent<TileScript>().holding.tag == "Unit")
					{
						rayTarget = rayTarget.transform.GetComponent<TileScript>().holding;
					}
					
					if (rayTarget.transform.tag == "Unit")
					{
						if (rayTarget.transform.GetComponent<unitDetails>().player == c.owner && !rayTarget.transform.GetComponent<combatScript>().hepAttack && !rayTarget.transform.GetComponent<unitDetails>().apple)
						{
							gameObject.GetComponent<PhotonView>().RPC("boolUpdate", PhotonTargets.All, rayTarget.transform.GetComponent<PhotonView>().viewID, "hephaestus", true);
						}
						else
						{
							playErrorSound();
						}
					}
				}
			}
		}
		
		if (!effectSearch)
		{
			activeCards.Remove(c);
		}
	}
	
	/// <summary>
	/// Returns the searched card to the hand and has every client clear the search through
	/// cardCancelled. The hand object is built before that RPC, because the RPC replaces
	/// searchingCard with a "null" card when it runs on this client. cardsPlayed goes down to undo
	/// the count from activateCard.
	/// </summary>
	public void cancelCard()
	{
		GameObject.Find("guiManager").GetComponent<guiManager>().cancelCardButton.MoveOut();
		GameObject.Find("guiManager").GetComponent<guiManager>().chooseLabel.MoveOut();
		
		cards.Add(searchingCard);
		
		GameObject card = Instantiate(cardObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
		card.GetComponent<cardScript>().thisCard = searchingCard;
		card.GetComponent<Image>().sprite = newCardImages[searchingCard.picture];
		card.transform.parent = GameObject.Find("handPanel").transform;
		
		Debug.Log("Card Cancelled: " + searchingCard.name);
		
		gameObject.GetComponent<PhotonView>().RPC("cardCancelled",PhotonTargets.All);
		
		cardsPlayed--;
	}
	
	/// <summary>
	/// Marks the siege engine with roadBlock and lowers its movementRange by 1, never below 0: 2
	/// becomes 1 and 0 stays 0. The particle sits 1 unit above the trojanmk2 child, and
	/// endTurnDestroy is given that child and offset.
	/// </summary>
	void digRoad (card c)
	{
		StartCoroutine(displayCard(5f, c.picture, c.owner));
		
		effectSearch = false;
		
		GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().roadBlock = true;
		
		if (GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().movementRange >= 1)
		{
			GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().movementRange -= 1;
		}
		else
		{
			GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().movementRange = 0;
		}
		
		GameObject particle = CFX_SpawnSystem.GetNextObject(roadBlockParticle);
		particle.transform.position = new Vector3(GameObject.FindWithTag("SiegeEngine").transform.Find("trojanmk2").transform.position.x, GameObject.FindWithTag("SiegeEngine").transform.Find("trojanmk2").transform.position.y + 1f, GameObject.FindWithTag("SiegeEngine").transform.Find("trojanmk2").transform.position.z);
		endTurnDestroy temp = particle.AddComponent("endTurnDestroy") as endTurnDestroy;
		temp.spawnPoint = GameObject.FindWithTag("SiegeEngine").transform.Find("trojanmk2");
		temp.offset = new Vector3(0,1f,0);
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Sets barbed on the siege engine and places its particle the same way as digRoad.
	/// </summary>
	void digBarbed (card c)
	{
		StartCoroutine(displayCard(5f, c.picture, c.owner));
		
		effectSearch = false;
		
		GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().barbed = true;
		
		GameObject particle = CFX_SpawnSystem.GetNextObject(barbedParticle);
		particle.transform.position = new Vector3(GameObject.FindWithTag("SiegeEngine").transform.Find("trojanmk2").transform.position.x, GameObject.FindWithTag("SiegeEngine").transform.Find("trojanmk2").transform.position.y + 1f, GameObject.FindWithTag("SiegeEngine").transform.Find("trojanmk2").transform.position.z);
		endTurnDestroy temp = particle.AddComponent("endTurnDestroy") as endTurnDestroy;
		temp.spawnPoint = GameObject.FindWithTag("SiegeEngine").transform.Find("trojanmk2");
		temp.offset = new Vector3(0,1f,0);
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Sets greased, adds 3 to the siege engine's movementRange and turns on its boost particle.
	/// </summary>
	void digGreased (card c)
	{
		StartCoroutine(displayCard(5f, c.picture, c.owner));
		
		effectSearch = false;
		
		GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().greased = true;
		GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().movementRange += 3;
		
		GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().myBoostParticle.SetActive(true);
		
		activeCards.Remove(c);
	}
	
	/// <summary>
	/// Restores every living unit of the owner's side to maxHealth, with two particles each. It
	/// then marks the siege engine everAfter and adds the card's icon to its health bar.
	/// </summary>
	void digEvAft (card c)
	{
		StartCoroutine(displayCard(5f, c.picture, c.owner));
		
		GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");

		foreach (GameObject unit in units)
		{
			if (unit.GetComponent<unitDetails>().player == c.owner)
			{
				if (unit.GetComponent<unitDetails>().health > 0)
				{
					unit.GetComponent<unitDetails>().health = unit.GetComponent<unitDetails>().maxHealth;
					
					GameObject particle = CFX_SpawnSystem.GetNextObject(everAfterParticle);
					particle.transform.position = unit.transform.position;
					
					GameObject particle2 = CFX_SpawnSystem.GetNextObject(everAfterEnvironmentParticle);
					particle2.transform.position = unit.transform.position + new Vector3(0f, 5f, 0f);
				}
			}
		}
		
		GameObject siege = GameObject.FindGameObjectWithTag("SiegeEngine");
		
		siege.GetComponent<siegeMoveScript>().everAfter = true;
		
		GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
		tempNode.transform.SetParent(siege.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
		tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = everAfterImage;
		tempNode.AddComponent("endTurnDestroy");
		
		effectSearch = false;
		
		activeCards.Remove(c);
	}
	
	
	/// <summary>
	/// Clears the search state on every client. Each client's copy of the cancelled card leaves
	/// activeCards on its next pass, because its handler then sees effectSearch false.
	/// </summary>
	[PunRPC] public void cardCancelled()
	{
		effectSearch = false;
		// A fresh "null" card marks that no search is in progress.
		searchingCard = new card("null", "null", 0, 0, -1);
		
		gameManager.dontTouch = false;
		
		showingCancel = false;
		showingLabel = false;
	}
	
	/// <summary>
	/// Runs on every client for the unit chosen in a targeted search: id is its PhotonView viewID,
	/// and effect selects the change. Each branch shows the card for five seconds by a fixed
	/// picture number and side, for example 15 and side 2 for glass slippers, and most add a status
	/// icon and a particle. Afterwards the search ends the same way cardCancelled ends it.
	/// </summary>
	[PunRPC] public void boolUpdate(int id, string effect, bool myBool)
	{
		PhotonView tempView = PhotonView.Find(id);
		
		if (effect == "glassSlipper")
		{
			StartCoroutine(displayCard(5f, 15, 2));
			
			tempView.GetComponent<unitMovement>().glassSlipper = myBool;
			tempView.GetComponent<unitMovement>().glassTimer = 1;
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = glassImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(glassParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "evacuate")
		{
			StartCoroutine(displayCard(5f, 35, 1));
			
			tempView.GetComponent<unitMovement>().evacuate = myBool;
			tempView.GetComponent<unitMovement>().evacuateTimer = 0;
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = evacuateImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(evacuateParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "thumbelina")
		{
			StartCoroutine(displayCard(5f, 17, 2));
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = thumbleImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(thumbleParticle);
			particle.transform.position = tempView.transform.position - new Vector3(0f, 1f, 0f);
			
			tempView.GetComponent<combatScript>().thumbelinaAdvantage = true;
			tempView.GetComponent<combatScript>().changed = false;
		}
		else if (effect == "magicCarpet")
		{
			StartCoroutine(displayCard(5f, 22, 1));
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = carpetImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(carpetParticle);
			particle.transform.position = tempView.transform.position - new Vector3(0f, 1f, 0f);
			
			tempView.GetComponent<combatScript>().magicCarpet = true;
		}
		else if (effect == "apple")
		{
			StartCoroutine(displayCard(5f, 16, 2));
			
			// apple is set together with a timer of 1.
			tempView.GetComponent<unitDetails>().apple = myBool;
			tempView.GetComponent<unitDetails>().appleTimer = 1;
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = appleImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(appleParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "gleipnir")
		{
			StartCoroutine(displayCard(5f, 9, 1));
			
			tempView.GetComponent<unitDetails>().gleipnir = myBool;
			
			if (tempView.GetComponent<unitDetails>().player == 1)
			{
				// Player 1 units get a timer of 2 and all others 3. The icon also gets one turn
				// life more than its default.
				tempView.GetComponent<unitDetails>().gleipnirTimer = 2;
			}
			else
			{
				tempView.GetComponent<unitDetails>().gleipnirTimer = 3;
			}
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gleipnirImage;
			tempNode.AddComponent("endTurnDestroy");
			tempNode.GetComponent<endTurnDestroy>().turnLives += 1;
			GameObject particle = CFX_SpawnSystem.GetNextObject(gleipnirParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "sharpen")
		{
			StartCoroutine(displayCard(5f, 29, 1));
			
			tempView.GetComponent<unitDetails>().sharpen = myBool;
			// Sharpen stacks: each use adds 1 to sharpenTimer and 2 to normalDamage, so 4 damage
			// becomes 6 and then 8.
			tempView.GetComponent<unitDetails>().sharpenTimer += 1;
			
			tempView.GetComponent<unitDetails>().normalDamage += 2;
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = sharpenImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(sharpenParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "bargain")
		{
			StartCoroutine(displayCard(5f, 36, 2));
			
			// The cost of 3 morale is charged by this client's number: myMoraleMeter on player 2's
			// client, theirMoraleMeter on player 1's. moraleRed shows the loss.
			if (player == 2)
			{
				gameManager.myMoraleMeter -= 3;
			}
			else
			{
				gameManager.theirMoraleMeter -= 3;
			}
			
			GameObject.Find("moraleRed").GetComponent<moraleGUI>().gained -= 3;
			StartCoroutine(GameObject.Find("moraleRed").GetComponent<moraleGUI>().updateGUI());
			
			tempView.GetComponent<unitDetails>().bargain = myBool;
			tempView.GetComponent<unitDetails>().bargainTimer = 1;
			
			// Stored bargain stats are 5 above the current values: normalDamage 4 gives
			// bargainDamage 9 and maxHealth 10 gives bargainHealth 15. Health also rises by 5
			// straight away.
			tempView.GetComponent<unitDetails>().bargainDamage = tempView.GetComponent<unitDetails>().normalDamage + 5;
			tempView.GetComponent<unitDetails>().bargainHealth = tempView.GetComponent<unitDetails>().maxHealth + 5;
			
			tempView.GetComponent<unitDetails>().health += 5;
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = seaWitchImage;
			
			endTurnDestroy temp = tempNode.AddComponent("endTurnDestroy") as endTurnDestroy;
			// This icon's turnLives is set to exactly 1, not added to.
			temp.turnLives = 1;
			GameObject particle = CFX_SpawnSystem.GetNextObject(bargainParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "witchCurse")
		{
			StartCoroutine(displayCard(5f, 34, 2));
			
			tempView.GetComponent<unitDetails>().witchCurse = myBool;
			tempView.GetComponent<unitDetails>().witchCurseTimer = 1;
			
			// normalDamage loses 5 with no floor here, so 3 becomes -2.
			tempView.GetComponent<unitDetails>().normalDamage -= 5;
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = witchCurseImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(witchCurseParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "order")
		{
			StartCoroutine(displayCard(5f, 30, 1));
			
			// The 2 morale cost goes the other way round from bargain: myMoraleMeter on player 1's
			// client. moraleBlue shows it.
			if (player == 1)
			{
				gameManager.myMoraleMeter -= 2;
			}
			else
			{
				gameManager.theirMoraleMeter -= 2;
			}
			
			GameObject.Find("moraleBlue").GetComponent<moraleGUI>().gained -= 2;
			StartCoroutine(GameObject.Find("moraleBlue").GetComponent<moraleGUI>().updateGUI());
			
			// Only the client whose turn it is loses the attack and move buttons.
			if (gameManager.playerNo == gameManager.playerTurn)
			{
				GameObject.Find("guiManager").GetComponent<guiManager>().attackButton.MoveOut(eGUIMove.Self);
				GameObject.Find("guiManager").GetComponent<guiManager>().moveButton.MoveOut(eGUIMove.Self);
			}
			
			tempView.GetComponent<unitMovement>().order = myBool;
			gameManager.order = true;
			
			GameObject particle = CFX_SpawnSystem.GetNextObject(orderParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "hephaestus")
		{
			StartCoroutine(displayCard(5f, 5, 1));
			
			// A unit that has already attacked gets hasAttacked cleared so it can attack again;
			// otherwise hepAttack is set instead.
			if (tempView.GetComponent<unitDetails>().hasAttacked == true)
			{
				tempView.GetComponent<unitDetails>().hasAttacked = false;
			}
			else
			{
				tempView.GetComponent<combatScript>().hepAttack = myBool;
			}
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = hephaestusImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(hephParticle);
			particle.transform.position = tempView.transform.position - new Vector3(0f, 1f, 0f);
		}
		else if (effect == "porridge")
		{
			StartCoroutine(displayCard(5f, 19, 2));
			
			tempView.GetComponent<unitDetails>().porridge = myBool;
			GameObject particle = CFX_SpawnSystem.GetNextObject(medicParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "truth")
		{
			StartCoroutine(displayCard(5f, 14, 2));
			
			tempView.GetComponent<combatScript>().truth = myBool;
			
			GameObject tempNode = Instantiate(nodeObject, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
			tempNode.transform.SetParent(tempView.GetComponent<healthBar>().healthBarObject.transform.GetChild(2), false);
			tempNode.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = truthImage;
			tempNode.AddComponent("endTurnDestroy");
			GameObject particle = CFX_SpawnSystem.GetNextObject(truthParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "cold_porridge")
		{
			StartCoroutine(displayCard(5f, 25, 2));
			
			tempView.GetComponent<unitDetails>().coldPorridge = myBool;
			GameObject particle = CFX_SpawnSystem.GetNextObject(tooColdParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "hot_porridge")
		{
			StartCoroutine(displayCard(5f, 24, 2));
			
			tempView.GetComponent<unitDetails>().hotPorridge = myBool;
			GameObject particle = CFX_SpawnSystem.GetNextObject(tooHotParticle);
			particle.transform.position = tempView.transform.position;
		}
		else if (effect == "medic")
		{
			StartCoroutine(displayCard(5f, 32, 1));
			
			// Medic costs 3 morale, charged like order and shown on moraleBlue.
			if (player == 1)
			{
				gameManager.myMoraleMeter -= 3;
			}
			else
			{
				gameManager.theirMoraleMeter -= 3;
			}
			
			GameObject.Find("moraleBlue").GetComponent<moraleGUI>().gained -= 3;
			StartCoroutine(GameObject.Find("moraleBlue").GetComponent<moraleGUI>().updateGUI());
			
			tempView.GetComponent<unitDetails>().medic = myBool;
			GameObject particle = CFX_SpawnSystem.GetNextObject(medicParticle);
			particle.transform.position = tempView.transform.position;
		}
		
		GameObject.Find("guiManager").GetComponent<guiManager>().cancelCardButton.MoveOut();
		GameObject.Find("guiManager").GetComponent<guiManager>().chooseLabel.MoveOut();
		
		// These resets end the search on every client. The field card then leaves activeCards on
		// its next pass.
		effectSearch = false;
		showingCancel = false;
		showingLabel = false;
		
		gameManager.dontTouch = false;
		
		searchingCard = new card("null", "null", 0, 0, -1);
	}
	
	/// <summary>
	/// Shows a card image in the owner's battle slot for duration seconds: owner 1 uses
	/// legendBattleCard and any other owner fairyBattleCard. Calls for the same owner share one
	/// slot, so a newer call replaces the sprite and an older call can slide it out early.
	/// </summary>
	public IEnumerator displayCard(float duration, int card, int owner)
	{
		if (owner == 1)
		{
			GameObject.Find("guiManager").GetComponent<guiManager>().legendBattleCard.GetComponent<Image>().sprite = newCardImages[card];
			
			GameObject.Find("guiManager").GetComponent<guiManager>().legendBattleCard.MoveIn(eGUIMove.Self);
			
    		yield return new WaitForSeconds(duration);
			
			GameObject.Find("guiManager").GetComponent<guiManager>().legendBattleCard.MoveOut(eGUIMove.Self);
		}
		else
		{
			GameObject.Find("guiManager").GetComponent<guiManager>().fairyBattleCard.GetComponent<Image>().sprite = newCardImages[card];
			
			GameObject.Find("guiManager").GetComponent<guiManager>().fairyBattleCard.MoveIn(eGUIMove.Self);
			
    		yield return new WaitForSeconds(duration);
			
			GameObject.Find("guiManager").GetComponent<guiManager>().fairyBattleCard.MoveOut(eGUIMove.Self);
		}
	}
	
	/// <summary>
	/// Plays guiManager's errorSound through the AudioSource on the guiManager object.
	/// </summary>
	void playErrorSound()
	{
		GameObject.Find("guiManager").GetComponent<guiManager>().GetComponent<AudioSource>().PlayOneShot(GameObject.Find("guiManager").GetComponent<guiManager>().errorSound);
	}
	
	/// <summary>
	/// Fisher-Yates shuffle in place. Random.Range with int arguments excludes its upper bound, so
	/// position i swaps with a random position from i to the last, possibly itself. An empty deck
	/// is left unchanged.
	/// </summary>
	void shuffle()
	{
		for (int i = 0; i < deck.Count; i++)
     	{
			card temp = deck[i];
			int ranNum = Random.Range(i,deck.Count);
			deck[i] = deck[ranNum];
			deck[ranNum] = temp;
   		}
	}
}
