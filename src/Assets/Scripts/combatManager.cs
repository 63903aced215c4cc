/*
 * Runs one exchange between an attacking and a defending unit in a Photon networked match. Each
 * client picks an attack string ("normal", "heavy", "counter" or "punch") and a confirmation, and
 * both go out by RPC to all clients, so every copy of this component holds the same choices.
 * Update polls that shared state each frame, fires animator triggers and pooled particles, and at
 * 70% of the attacker's animation calls combat, where each side's own client sends the damage its
 * unit deals. dealDamage applies multipliers and may queue aegis or gothel follow-ups, which
 * aegisStuff and gothelStuff resolve. When both units report ready, reset either starts another
 * round or tears the exchange down. Cards are looked up by name, with the name "null" meaning no
 * card and "blank" meaning a skipped card.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class combatManager : MonoBehaviour
{
    /// <summary>
    /// Found by name in Start and resetEverything; Update copies the local player number and the
    /// current turn from it every frame.
    /// </summary>
    public GameObject gameManager;
    /// <summary>
    /// Left null by Start and found lazily in Update while build index 1 is loaded; the names of
    /// its player1Card and player2Card drive the card step.
    /// </summary>
    public GameObject cardManager;
    /// <summary>
    /// Re-found by name every Update. dealDamage and healUnit reach a GUI through the target unit's
    /// gameManager, then its combatManager's thisGUI, not through this field directly.
    /// </summary>
    public GameObject thisGUI;

    /// <summary>
    /// Compared with playerTurn throughout: when they match, this client plays the attacking side,
    /// otherwise the defending side.
    /// </summary>
    public int playerNo;
    /// <summary>
    /// The opponent's number, recomputed each frame; OnGUI passes it to checkCard to test the
    /// opponent's active cards.
    /// </summary>
    public int otherPlayerNo;
    public int playerTurn;

    /// <summary>
    /// Gates one-time GUI actions in OnGUI so they fire on the first frame a state is reached;
    /// reset and skipCardPlay clear it so the next state can fire.
    /// </summary>
    public bool once;
    /// <summary>
    /// Limits the choice display and the removal of the waiting label to the first frame on which
    /// both sides have confirmed; reset clears it.
    /// </summary>
    public bool showChoicesOnce;

    /// <summary>
    /// Used by combat as the normal-hit damage; in this class it is only read, shown in
    /// attackerDetails and zeroed by reset.
    /// </summary>
    public int attackerDamage;
    /// <summary>
    /// Bonus added to every hit the attacker deals in combat; zeroed in Start and reset.
    /// </summary>
    public int attackerExtraDamge;

    public int defenderDamage;
    public int defenderExtraDamage;

    /// <summary>
    /// Not assigned in this class except cleared to null by reset; Update's combat blocks, OnGUI
    /// and most RPCs assume both are set.
    /// </summary>
    public GameObject attacker;
    public GameObject defender;

    /// <summary>
    /// Null until the setChoice RPC stores an attack string; combat nulls the local side's choice
    /// after sending damage, which ends the resolve block in Update on that client.
    /// </summary>
    public string attackerChoice;
    public string defenderChoice;

    /// <summary>
    /// Holds null, or the "card" or "yes" stored by setConfirmation. "card" drives the card-skip
    /// prompt and "yes" the attack menu.
    /// </summary>
    public string confirmation;

    /// <summary>
    /// Set through the setConfirm RPC; resolution starts only when both are true and both choices
    /// are non-null.
    /// </summary>
    public bool attackerConfirm;
    public bool defenderConfirm;

    /// <summary>
    /// Rebuilt every Update from the current screen size, so they follow resolution changes.
    /// </summary>
    public Rect attackerWindow;
    public Rect defenderWindow;

    public Rect p2AttackerWindow;
    public Rect p2DefenderWindow;

    public AudioClip attackerSound;

    /// <summary>
    /// When true, Update skips the choice display, setConfirmation skips the camera lock, OnGUI
    /// shows nothing, and setConfirm takes the ranged path; reset clears it.
    /// </summary>
    public bool rangeAttack;
    /// <summary>
    /// True between firing the animator triggers and landing the hit, so the triggers are set once
    /// per exchange rather than every frame the attacker is idle.
    /// </summary>
    public bool animSet;
    public bool combatEnd;
    public int deathCount;

    public bool startPandora;
    public bool pandora;

    /// <summary>
    /// Sprites that setChoice puts on the combat choice icons.
    /// </summary>
    public Sprite normalImage;
    public Sprite heavyImage;
    public Sprite counterImage;
    public Sprite punchImage;

    //Particles
    public GameObject normalParticle;
    /// <summary>
    /// Pooled effect prefabs handed to createParticle.
    /// </summary>
    public GameObject heavyParticle;
    public GameObject counterParticle;
    public GameObject punchParticle;



	// Use this for initialization
	void Start ()
    {
        // Clears the same per-exchange state that reset clears. cardManager stays null so Update
        // finds it once the combat scene is loaded.
        attackerChoice = null;
        defenderChoice = null;
        confirmation = null;

        gameManager = GameObject.Find("gameManager");
        cardManager = null;

        attackerConfirm = false;
        defenderConfirm = false;

        rangeAttack = false;
        combatEnd = false;

        startPandora = false;
        pandora = false;

        animSet = false;

        attackerExtraDamge = 0;
        defenderExtraDamage = 0;

        deathCount = 0;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Recomputes window rects and the player numbers every frame, then drives the card reveal,
        // the animation and hit timing, the aegis and gothel follow-ups and the final reset.
        thisGUI = GameObject.Find("guiManager");

        // With a 1920×1080 screen, attackerWindow sits at x 460, y 490 and defenderWindow at x
        // 1260; the p2 pair swaps these two positions.
        attackerWindow = new Rect((Screen.width / 2) - 500, (Screen.height / 2) - 50, 200, 150);
        defenderWindow = new Rect((Screen.width / 2) + 300, (Screen.height / 2) - 50, 200, 150);

        p2AttackerWindow = new Rect((Screen.width / 2) + 300, (Screen.height / 2) - 50, 200, 150);
        p2DefenderWindow = new Rect((Screen.width / 2) - 500, (Screen.height / 2) - 50, 200, 150);

        if (gameManager)
        {
            playerNo = gameManager.GetComponent<gameManagerScript>().playerNo;
            playerTurn = gameManager.GetComponent<gameManagerScript>().playerTurn;
        }

        if (playerNo == 1) { otherPlayerNo = 2; }
        else { otherPlayerNo = 1; }

        // Card handling runs only while build index 1 is loaded, and the card manager is looked up
        // only until it is found.
        if (Application.loadedLevel == 1)
        {
            if (!cardManager)
            {
                cardManager = GameObject.Find("cardManager");
            }
			
            // When both players hold an entry other than "null" (a real card or "blank"), the
            // reveal is not already running and play has not reached "yes", this starts the
            // reveal. showCards sets the flag that stops it from restarting every frame.
            if (cardManager.GetComponent<cardManager>().player1Card.name != "null" && cardManager.GetComponent<cardManager>().player2Card.name != "null")
            {
                if (!cardManager.GetComponent<cardManager>().showCards && confirmation != "yes")
                {
                    combatEnd = false;
                    showCards();
                }
            }
        }


        //ANIMATE THIS SHIT
        if(attackerChoice != null && defenderChoice != null && attackerConfirm && defenderConfirm)
        {
            // Runs only on the first frame that both choices and both confirmations are in.
            if (!showChoicesOnce)
            {
                if (!rangeAttack)
                {
                    StartCoroutine(displayChoice(2f));
                }

                // Removes the local player's own waiting label: player 1 uses the legends label,
                // anyone else the fairy label.
                if (gameManager.GetComponent<gameManagerScript>().playerNo == 1)
                {
                    GameObject.Find("guiManager").GetComponent<guiManager>().legendsWaitingLabel.MoveOut();
                }
                else
                {
                    GameObject.Find("guiManager").GetComponent<guiManager>().fairyWaitingLabel.MoveOut();
                }
                showChoicesOnce = true;
                if(playerNo == playerTurn)
                {
                    print(attackerChoice + " attack");
                    print(defenderChoice + " attack");
                }
            }
            
            //All starting values are set. now let's animate
            if (attacker.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle") && !animSet)
            {
                //Blocking animations
                if (attackerChoice == "counter")
                {
                    // A counter plays Block with a counter particle on the blocker at 0.6 s.
                    // Against a heavy, the blocker also plays Counter, and a heavy particle hits
                    // the opponent at 0.9 s with camera shake.
                    attacker.GetComponentInChildren<Animator>().SetTrigger("Block");
                    StartCoroutine(createParticle(.6f, attacker, counterParticle, false));
                    if (defenderChoice == "heavy")
                    {
                        attacker.GetComponentInChildren<Animator>().SetTrigger("Counter");
                        StartCoroutine(createParticle(.9f, defender, heavyParticle, true));
                    }
                }
                else
                {
                    // Any other choice starts the attack animation. Normal and punch hit particles
                    // land on the target at 0.7 s.
                    attacker.GetComponentInChildren<Animator>().SetTrigger("startAttack");
                    if (attackerChoice == "normal")
                    {
                        StartCoroutine(createParticle(.7f, defender, normalParticle, false));
                    }
                    else if (attackerChoice == "punch")
                    {
                        StartCoroutine(createParticle(.7f, defender, punchParticle, false));
                    }
                    else
                    {
                        // A heavy that meets a counter spawns no heavy particle on the target,
                        // because the defender's counter branch puts one on this unit instead.
                        if (defenderChoice != "counter")
                        {
                            StartCoroutine(createParticle(.6f, defender, heavyParticle, true));
                        }
                    }
                }


                //Defender animations now
                if (defenderChoice == "counter")
                {
                    // Mirrors the attacker's branch with the roles swapped, so each side shows its
                    // own animation and particles whatever the other side picked.
                    defender.GetComponentInChildren<Animator>().SetTrigger("Block");
                    StartCoroutine(createParticle(.6f, defender, counterParticle, false));
                    if (attackerChoice == "heavy")
                    {
                        defender.GetComponentInChildren<Animator>().SetTrigger("Counter");
                        StartCoroutine(createParticle(.9f, attacker, heavyParticle, true));
                    }
                }
                else
                {
                    defender.GetComponentInChildren<Animator>().SetTrigger("startAttack");
                    if (defenderChoice == "normal")
                    {
                        StartCoroutine(createParticle(.7f, attacker, normalParticle, false));
                    }
                    else if (defenderChoice == "punch")
                    {
                        StartCoroutine(createParticle(.7f, attacker, punchParticle, false));
                    }
                    else
                    {
                        if (attackerChoice != "counter")
                        {
                            StartCoroutine(createParticle(.6f, attacker, heavyParticle, true));
                        }
                    }
                }


                // Keeps the triggers from firing again while the attacker's animator is still in
                // idle on the next frames.
                animSet = true;
            }

            if (animSet)
            {
                //ATTACK ANIM DETECTION FOO'
                if (!attacker.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle"))
                {
                    // normalizedTime counts plays of the current state, so 0.7 is 70% through its
                    // first pass; the hit lands there. Clearing animSet re-arms the trigger block,
                    // but combat has just nulled this client's own choice, so the outer condition
                    // fails from the next frame on.
                    if (attacker.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.7)
                    {
                        audio.PlayOneShot(attackerSound);
                        combat();
                        animSet = false;
                    }
                }
            }
            
        }

        // Both helpers run every frame while a pair exists. reset runs only once both units' ready
        // flags are set, which dealDamage or the helpers do.
        if (attacker != null && defender != null)
        {
            aegisStuff();
            gothelStuff();

            if (attacker.GetComponent<combatScript>().ready && defender.GetComponent<combatScript>().ready)
            {
                reset();
            }
        }

        // Keeps dontTouch raised while any attacker is assigned; the full branch of reset lowers
        // it.
        if (attacker != null) { gameManager.GetComponent<gameManagerScript>().dontTouch = true; }
	}

    /// <summary>
    /// Waits the given delay, takes the next pooled instance of the effect, places it one unit
    /// below the target's pivot and, when asked, starts a 0.4 s camera shake.
    /// </summary>
    public IEnumerator createParticle(float delay, GameObject targetUnit, GameObject particle, bool shake)
    {
        yield return new WaitForSeconds(delay);

        GameObject particleEffect = CFX_SpawnSystem.GetNextObject(particle, true);
        particleEffect.transform.position = targetUnit.transform.position - new Vector3(0, 1, 0);

        if (shake)
        {
            StartCoroutine(Camera.main.GetComponent<CameraScript>().Shake(0.4f, 0.04f));
        }

        yield break;
    }


    /// <summary>
    /// Shows the card-skip prompt and the attack menu for melee exchanges, and hides attack buttons
    /// each GUI call based on the opponent's cards or the other unit's gae flag.
    /// </summary>
    void OnGUI()
    {
        if (attacker && defender && !rangeAttack)
        {
            // The skip prompt appears once for a player whose own card slot is still "null" while
            // confirmation is "card". A slot set to "blank" by skipCardPlay no longer matches.
            if (playerNo == 1 && confirmation == "card" && cardManager.GetComponent<cardManager>().player1Card.name == "null")
            {
                if(!once)
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().displaySkip(true);
                    once = true;
                }
            }
            else if (playerNo == 2 && confirmation == "card" && cardManager.GetComponent<cardManager>().player2Card.name == "null")
            {
                if (!once)
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().displaySkip(true);
                    once = true;
                }
            }

            // The attacking client sees the menu until its own confirmation arrives. The button
            // hiding below repeats every call, not just under once.
            if (playerNo == playerTurn && confirmation == "yes" && !attackerConfirm)
            {
                if (!once)
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().displayAttacks();
                    if (!rangeAttack)
                    {
                        // Only slots holding a real card, neither "null" nor "blank", slide their
                        // battle card in.
                        if (cardManager.GetComponent<cardManager>().player1Card.name != "null" && cardManager.GetComponent<cardManager>().player1Card.name != "blank")       {GameObject.Find("guiManager").GetComponent<guiManager>().legendBattleCard.MoveIn();}
                        if (cardManager.GetComponent<cardManager>().player2Card.name != "null" && cardManager.GetComponent<cardManager>().player2Card.name != "blank")       {GameObject.Find("guiManager").GetComponent<guiManager>().fairyBattleCard.MoveIn();}
                    }
                    once = true;
                }

                // Only the first matching rule applies. An opposing Shield of Virtue hides heavy;
                // otherwise Medusa's Gaze hides heavy and normal; otherwise a defender with gae
                // loses the counter button.
                if (checkCard("Shield of Virtue", otherPlayerNo).name != "null")
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().heavyAttack.MoveOut();
                }
                else if (checkCard("Medusa's Gaze", otherPlayerNo).name != "null")
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().heavyAttack.MoveOut();
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().normalAttack.MoveOut();
                }
                else if (defender.GetComponent<combatScript>().gae)
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().counterAttack.MoveOut();
                }
            }
            else if (playerNo != playerTurn && confirmation == "yes" && !defenderConfirm)
            {
                if (!once)
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().displayAttacks();
                    if (!rangeAttack)
                    {
                        if (cardManager.GetComponent<cardManager>().player2Card.name != "null" && cardManager.GetComponent<cardManager>().player2Card.name != "blank")       {GameObject.Find("guiManager").GetComponent<guiManager>().fairyBattleCard.MoveIn();}
                        if (cardManager.GetComponent<cardManager>().player1Card.name != "null" && cardManager.GetComponent<cardManager>().player1Card.name != "blank")       {GameObject.Find("guiManager").GetComponent<guiManager>().legendBattleCard.MoveIn();}
                    }
                    once = true;
                }

                if (checkCard("Shield of Virtue", otherPlayerNo).name != "null")
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().heavyAttack.MoveOut();
                }
                else if (checkCard("Medusa's Gaze", otherPlayerNo).name != "null")
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().heavyAttack.MoveOut();
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().normalAttack.MoveOut();
                }
                else if (attacker.GetComponent<combatScript>().gae)
                {
                    GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().counterAttack.MoveOut();
                }
            }
        }
    }

    /// <summary>
    /// Tells all clients that this player's card slot is "blank", re-arms once for the next prompt
    /// and shows the local waiting label.
    /// </summary>
    public void skipCardPlay()
    {
        GetComponent<PhotonView>().RPC("setBlankCard", PhotonTargets.All, playerNo);
        once = false;

        if (gameManager.GetComponent<gameManagerScript>().playerNo == 1)
        {
            GameObject.Find("guiManager").GetComponent<guiManager>().legendsWaitingLabel.MoveIn();
        }
        else
        {
            GameObject.Find("guiManager").GetComponent<guiManager>().fairyWaitingLabel.MoveIn();
        }
    }

    /// <summary>
    /// Sends the chosen attack for the attacker or the defender to every client by view ID; any
    /// string other than the four known ones sends nothing.
    /// </summary>
    public void setAttack(string attack, bool attackUnit)
    {
        if (attackUnit)
        {
            if (attack == "normal") { GetComponent<PhotonView>().RPC("setChoice", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, "normal"); }
            else if (attack == "heavy") { GetComponent<PhotonView>().RPC("setChoice", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, "heavy"); }
            else if (attack == "counter") {GetComponent<PhotonView>().RPC("setChoice", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, "counter");}
            else if (attack == "punch") { GetComponent<PhotonView>().RPC("setChoice", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, "punch"); }
        }
        else
        {
            if (attack == "normal") {GetComponent<PhotonView>().RPC("setChoice", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, "normal");}
            else if (attack == "heavy") {GetComponent<PhotonView>().RPC("setChoice", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, "heavy");}
            else if (attack == "counter") {GetComponent<PhotonView>().RPC("setChoice", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, "counter");}
            else if (attack == "punch") { GetComponent<PhotonView>().RPC("setChoice", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, "punch"); }
        }
    }

    /// <summary>
    /// Broadcasts the confirmation flag for the attacking or defending unit; setConfirm decides
    /// which flag to set by comparing the unit with defender.
    /// </summary>
    public void setCon(bool attack)
    {
        if (attack)
        {
            GetComponent<PhotonView>().RPC("setConfirm", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, true);
        }
        else
        {
            GetComponent<PhotonView>().RPC("setConfirm", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, true);
        }
    }

    /// <summary>
    /// true moves every client to the "card" stage, sends setHasAttacked and locks input. false
    /// sends the camera back to the attacker and broadcasts "no", which makes setConfirmation reset
    /// the exchange.
    /// </summary>
    public void doBattle(bool confirmation)
    {
        if (confirmation)
        {
            GetComponent<PhotonView>().RPC("setConfirmation", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, "card");
            GetComponent<PhotonView>().RPC("setHasAttacked", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, true);
            gameManager.GetComponent<gameManagerScript>().dontTouch = true;
        }
        else
        {
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().selectedPos = attacker.transform.position;
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().movingToSelected = true;
            GetComponent<PhotonView>().RPC("setConfirmation", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, "no");
        }
    }

    /// <summary>
    /// Each client sends only the damage its own unit deals, so each hit is applied once through an
    /// RPC to all. The attacker's client handles attackerChoice against the defender's choice, and
    /// the defender's client the reverse.
    /// </summary>
    void combat()
    {
        if (playerNo == playerTurn)
        {
            if (attackerChoice == "normal")
            {
                if (defenderChoice == "punch")
                {
                    // A normal hit against a punch deals the attacker's punch value instead. With
                    // punch 4 and extra 1, the defender takes 5.
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, attacker.GetComponent<unitDetails>().punch + attackerExtraDamge);
                }
                else
                {
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, attackerDamage + attackerExtraDamge);                   
                }
            }
            else if (attackerChoice == "heavy")
            {
                if (defenderChoice == "counter")
                {
                    // A heavy into a counter deals a quarter. heavyDamage 10 plus extra 2 gives 12
                    // × 0.25 = 3; heavyDamage 10 alone gives 2.5, which Mathf.RoundToInt rounds to
                    // the even value 2.
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((attacker.GetComponent<unitDetails>().heavyDamage + attackerExtraDamge) * 0.25f));
                }
                else
                {
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((attacker.GetComponent<unitDetails>().heavyDamage + attackerExtraDamge)));
                }
            }
            else if (attackerChoice == "counter")
            {
                if (defenderChoice == "heavy")
                {
                    // A counter against a heavy returns the counterer's own heavyDamage plus
                    // extra, the same value attackerDetails labels as counter damage.
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((attacker.GetComponent<unitDetails>().heavyDamage + attackerExtraDamge)));
                }
                else
                {
                    // A counter against a normal hit deals normal damage only if the local player
                    // owns an active Nemean Lion. Otherwise 0 is still sent, so dealDamage still
                    // runs for the target.
                    if (defenderChoice == "normal" && checkCard("Nemean Lion", playerNo).name != "null")
                    {
                        GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((attackerDamage + attackerExtraDamge)));
                    }
                    else
                    {
                        GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, 0);
                    }
                }
            }
            else if (attackerChoice == "punch")
            {
                GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((attacker.GetComponent<unitDetails>().punch + attackerExtraDamge)));
            }

            // Clearing this side's choice ends the resolve block in Update on this client; the
            // other client clears its own.
            attackerChoice = null;
        }
        else if (playerNo != playerTurn)
        {
            // The defender's client mirrors the table above, using defenderDamage and
            // defenderExtraDamage against the attacker.
            if (defenderChoice == "normal")
            {
                if (attackerChoice == "punch")
                {
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, defender.GetComponent<unitDetails>().punch + defenderExtraDamage);
                }
                else
                {
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, defenderDamage + defenderExtraDamage);
                }
            }
            else if (defenderChoice == "heavy")
            {
                if (attackerChoice == "counter")
                {
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((defender.GetComponent<unitDetails>().heavyDamage + defenderExtraDamage) * 0.25f));
                }
                else
                {
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((defender.GetComponent<unitDetails>().heavyDamage + defenderExtraDamage)));
                }
            }
            else if (defenderChoice == "counter")
            {
                if (attackerChoice == "heavy")
                {
                    GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((defender.GetComponent<unitDetails>().heavyDamage + defenderExtraDamage)));
                }
                else
                {
                    if (attackerChoice == "normal" && checkCard("Nemean Lion", playerNo).name != "null")
                    {
                        GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((defenderDamage + defenderExtraDamage)));
                    }
                    else
                    {
                        GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, 0);
                    }
                }
            }
            else if (defenderChoice == "punch")
            {
                GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, Mathf.RoundToInt((defender.GetComponent<unitDetails>().punch + defenderExtraDamage)));
            }

            defenderChoice = null;
        }
    }

    /// <summary>
    /// Runs on every client. It finds the target by view ID, scales the damage, shows a floating
    /// number, subtracts health, then either queues a half-damage aegis or gothel follow-up or
    /// marks the target ready.
    /// </summary>
    [PunRPC]
    void dealDamage(int target, int damage)
    {
        PhotonView unit = PhotonView.Find(target);
        PhotonView playerGUI = unit.GetComponent<unitDetails>().gameManager.GetComponent<combatManager>().thisGUI.GetComponent<PhotonView>();

        int thisDamage = damage;

        // Each multiplier is applied to the incoming damage and replaces any earlier result, so
        // they do not stack. With 10 damage, gae and mjolnir together give 20, not 25.
        if (unit.GetComponent<combatScript>().gae)
        {
            thisDamage = Mathf.RoundToInt(damage * 1.25f);
        }

        if (unit.GetComponent<combatScript>().elves || unit.GetComponent<combatScript>().hot)
        {
            thisDamage = Mathf.RoundToInt(damage * 1.5f);
        }

        if (unit.GetComponent<combatScript>().mjolnir)
        {
            thisDamage = Mathf.RoundToInt(damage * 2f);
        }
        

        // Both branches do the same thing: the number is shown unless this is a ranged hit below
        // 1.
        if (unit.GetComponent<unitDetails>().hasAttacked || unit.GetComponent<unitDetails>().attacking || unit.GetComponent<unitDetails>().defending)
        {
            if (thisDamage >= 1 || !rangeAttack)
            {
                StartCoroutine(playerGUI.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, unit.gameObject, "damage", thisDamage));
            }
        }
        else
        {
            if (thisDamage >= 1 || !rangeAttack)
            {
                StartCoroutine(playerGUI.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, unit.gameObject, "damage", thisDamage));
            }
        }

        // Health is not clamped here and can drop below zero.
        unit.GetComponent<unitDetails>().health -= thisDamage;

        // With a follow-up pending, half the scaled damage, rounded, is stored and ready is left
        // unset. 7 damage gives 3.5, which rounds to 4.
        if (unit.GetComponent<combatScript>().aegis && unit.GetComponent<combatScript>().gothels)
        {
            unit.GetComponent<combatScript>().aegisDamage = Mathf.RoundToInt(thisDamage / 2f);
            unit.GetComponent<combatScript>().gothelAmount = Mathf.RoundToInt(thisDamage / 2f);

            unit.GetComponent<combatScript>().aegisAttack = true;
            unit.GetComponent<combatScript>().gothelHeal = true;
            return;
        }

        if (unit.GetComponent<combatScript>().aegis)
        {
            unit.GetComponent<combatScript>().aegisDamage = Mathf.RoundToInt(thisDamage / 2f);
            unit.GetComponent<combatScript>().aegisAttack = true;
            return;
        }
        if (unit.GetComponent<combatScript>().gothels)
        {
            unit.GetComponent<combatScript>().gothelAmount = Mathf.RoundToInt(thisDamage / 2f);

            unit.GetComponent<combatScript>().gothelHeal = true;
            return;
        }

        // Only a hit with no aegis or gothel follow-up marks the target ready directly.
        unit.GetComponent<combatScript>().ready = true;
    }

    /// <summary>
    /// Once a unit has a pending gothelHeal while its gothels flag is off, half the damage it took
    /// heals the opposing unit, sent only by player 2's client so the heal happens once. Every
    /// client then clears the pending values and marks the healed unit ready.
    /// </summary>
    public void gothelStuff()
    {
        if (!attacker.GetComponent<combatScript>().gothels && attacker.GetComponent<combatScript>().gothelHeal)
        {
            if (playerNo == 2)
            {
                int healAmount = attacker.GetComponent<combatScript>().gothelAmount;

                unitDetails statsScript = transform.GetComponent<combatManager>().defender.GetComponent<unitDetails>();


                if (statsScript.health > 0)
                {
                    // The heal is capped at missing health. With health 8, maxHealth 10 and amount
                    // 5, 8 < 5 is false, so 2 is sent. With health 3, 3 < 5 holds, so the full 5
                    // is sent.
                    if (statsScript.health < statsScript.maxHealth - healAmount)
                    {
                        GetComponent<PhotonView>().RPC("healUnit", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, healAmount);
                    }
                    else
                    {
                        healAmount = statsScript.maxHealth - statsScript.health;
                        GetComponent<PhotonView>().RPC("healUnit", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, healAmount);
                    }
                }
            }
            attacker.GetComponent<combatScript>().gothelHeal = false;
            attacker.GetComponent<combatScript>().gothelAmount = 0;

            defender.GetComponent<combatScript>().ready = true;
            return;
        }

        if (!defender.GetComponent<combatScript>().gothels && defender.GetComponent<combatScript>().gothelHeal)
        {
            if (playerNo == 2)
            {
                int healAmount = defender.GetComponent<combatScript>().gothelAmount;

                unitDetails statsScript = transform.GetComponent<combatManager>().attacker.GetComponent<unitDetails>();


                // A unit at 0 health or below receives no heal.
                if (statsScript.health > 0)
                {
                    if (statsScript.health < statsScript.maxHealth - healAmount)
                    {
                        GetComponent<PhotonView>().RPC("healUnit", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, healAmount);
                    }
                    else
                    {
                        healAmount = statsScript.maxHealth - statsScript.health;
                        GetComponent<PhotonView>().RPC("healUnit", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, healAmount);
                    }
                }
            }

            defender.GetComponent<combatScript>().gothelHeal = false;
            defender.GetComponent<combatScript>().gothelAmount = 0;

            attacker.GetComponent<combatScript>().ready = true;
            return;
        }
    }

    /// <summary>
    /// Shows a floating heal number through the target owner's GUI, then adds the amount to health,
    /// with no upper clamp; the cap is applied by gothelStuff before sending.
    /// </summary>
    [PunRPC]
    void healUnit(int target, int amount)
    {
        PhotonView unit = PhotonView.Find(target);
        PhotonView playerGUI = unit.GetComponent<unitDetails>().gameManager.GetComponent<combatManager>().thisGUI.GetComponent<PhotonView>();

        if (unit.GetComponent<unitDetails>().hasAttacked || unit.GetComponent<unitDetails>().attacking || unit.GetComponent<unitDetails>().defending)
        {
            StartCoroutine(playerGUI.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, unit.gameObject, "heal", amount));
        }
        else
        {
            StartCoroutine(playerGUI.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, unit.gameObject, "heal", amount));
        }
                

        unit.GetComponent<unitDetails>().health += amount;
    }

    /// <summary>
    /// Stores the choice on every client's defender slot if the unit is the current defender,
    /// otherwise on the attacker slot, then sets the icon on the panel of the unit's owning player.
    /// </summary>
    [PunRPC]
    void setChoice(int unit, string choice)
    {
        PhotonView thisUnit = PhotonView.Find(unit);

        if (transform.GetComponent<combatManager>().defender == thisUnit.gameObject)
        {
            transform.GetComponent<combatManager>().defenderChoice = choice;
        }
        else
        {
            transform.GetComponent<combatManager>().attackerChoice = choice;
        }

        if (thisUnit.GetComponent<unitDetails>().player == 1)
        {
            if (choice == "normal") { GameObject.Find("guiManager").GetComponent<guiManager>().legendCombatChoice.GetComponent<Image>().sprite = normalImage; }
            else if (choice == "heavy") { GameObject.Find("guiManager").GetComponent<guiManager>().legendCombatChoice.GetComponent<Image>().sprite = heavyImage; }
            else if (choice == "counter") { GameObject.Find("guiManager").GetComponent<guiManager>().legendCombatChoice.GetComponent<Image>().sprite = counterImage; }
            else if (choice == "punch") { GameObject.Find("guiManager").GetComponent<guiManager>().legendCombatChoice.GetComponent<Image>().sprite = punchImage; }
        }
        else
        {
            if (choice == "normal") { GameObject.Find("guiManager").GetComponent<guiManager>().fairyCombatChoice.GetComponent<Image>().sprite = normalImage; }
            else if (choice == "heavy") { GameObject.Find("guiManager").GetComponent<guiManager>().fairyCombatChoice.GetComponent<Image>().sprite = heavyImage; }
            else if (choice == "counter") { GameObject.Find("guiManager").GetComponent<guiManager>().fairyCombatChoice.GetComponent<Image>().sprite = counterImage; }
            else if (choice == "punch") { GameObject.Find("guiManager").GetComponent<guiManager>().fairyCombatChoice.GetComponent<Image>().sprite = punchImage; }
        }
            
    }

    /// <summary>
    /// "yes" and "card" lock the camera for melee, store the stage, mark the defender in combat and
    /// hide other health bars. Any other value brings back the timer and resets.
    /// </summary>
    [PunRPC]
    void setConfirmation(int unit, string choice)
    {
        if (choice == "yes" || choice == "card")
        {
            if (!rangeAttack)
            {
                thisGUI.GetComponent<guiManager>().hideTimer();
                
                //Find the unit's camera and set them.
                GameObject.Find("Main Camera").GetComponent<CameraScript>().lockCamera = true;

                // Each client moves the camera to the child tagged myCam on its own side's unit,
                // saving the return position first. If several children carry the tag, the last
                // one found sets the final pose.
                if (playerNo == playerTurn)
                {
                    Transform[] allAttackerKids = attacker.GetComponentsInChildren<Transform>();

                    foreach (Transform trans in allAttackerKids)
                    {
                        if (trans.tag == "myCam")
                        {
                            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().setReturnStuff();
                            hideTowers();
                            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().actionPos = trans.transform.position;
                            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().actionRot = trans.rotation;
                            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().movingToAction = true;
                        }
                    }
                }
                else
                {
                    Transform[] allDefenderKids = defender.GetComponentsInChildren<Transform>();

                    foreach (Transform trans in allDefenderKids)
                    {
                        if (trans.tag == "myCam")
                        {
                            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().setReturnStuff();
                            hideTowers();
                            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().actionPos = trans.transform.position;
                            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().actionRot = trans.rotation;
                            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().movingToAction = true;
                        }
                    }
                }
            }

            // The stage is stored for ranged exchanges too, even though the camera work above is
            // skipped for them.
            transform.GetComponent<combatManager>().confirmation = choice;

            transform.GetComponent<combatManager>().defender.GetComponent<combatScript>().inCombat = true;

            //Hide health bars of non-combat units.
            GameObject.Find("healthBarManager").GetComponent<healthBarManager>().hideNonCombatBars();
        }
        else
        {
            thisGUI.GetComponent<guiManager>().displayTimer();
            transform.GetComponent<combatManager>().reset();
        }
    }

    /// <summary>
    /// Disables the mesh renderer on every object tagged "tower".
    /// </summary>
    void hideTowers()
    {
        GameObject[] allTowers = GameObject.FindGameObjectsWithTag("tower");

        foreach (GameObject tower in allTowers)
        {
            tower.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// Sets the defender's or attacker's confirmation flag. A ranged attacker is also marked as
    /// having attacked if it has truth or occupies a siege tower. In the siege case, the capture
    /// point at exactly the same x and z fires its projectile at the defender, and the unit is
    /// marked moved and deselected.
    /// </summary>
    [PunRPC]
    void setConfirm(int unit, bool myBool)
    {
        PhotonView thisUnit = PhotonView.Find(unit);

        if (transform.GetComponent<combatManager>().defender == thisUnit.gameObject)
        {
            transform.GetComponent<combatManager>().defenderConfirm = myBool;
        }
        else
        {
            transform.GetComponent<combatManager>().attackerConfirm = myBool;
            if (rangeAttack)
            {
                PhotonView unitPV = PhotonView.Find(unit);
                if (unitPV.GetComponent<combatScript>().truth)
                {
                    unitPV.GetComponent<unitDetails>().hasAttacked = true;
                }
                else if (unitPV.GetComponent<unitDetails>().occupyingSiegeTower)
                {
                    unitPV.GetComponent<unitDetails>().hasAttacked = true;

                    GameObject[] allTowers = GameObject.FindGameObjectsWithTag("capturePoint");

                    foreach(GameObject tower in allTowers)
                    {
                        if (tower.transform.position.x == unitPV.transform.position.x)
                        {
                            if (tower.transform.position.z == unitPV.transform.position.z)
                            {

                                print("found the Tower!");
                                GameObject thisTower = tower;

                                StartCoroutine(thisTower.GetComponent<siegeTower>().simulateProjectile(defender.transform));

                                if (playerNo == playerTurn) { GameObject.Find("guiManager").GetComponent<guiManager>().oneWayConfirmButton.MoveOut(); }
                                unitPV.GetComponent<unitMovement>().moved = true;
                                unitPV.GetComponent<unitMovement>().selected = false;
                                // Returns after the first matching tower, so only one projectile
                                // is fired.
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deselects the unit on every client unless its hepAttack flag is set; a view ID that finds
    /// nothing is skipped.
    /// </summary>
    [PunRPC]
    void setHasAttacked(int thisUnit, bool myBool)
    {
        PhotonView unit = PhotonView.Find(thisUnit);

        if (unit)
        {
            if (!unit.GetComponent<combatScript>().hepAttack)
            {
                unit.GetComponent<unitMovement>().selected = false;
            }
        }
    }

    /// <summary>
    /// Called once both units are ready, or from setConfirmation on a declined confirmation.
    /// </summary>
    public void reset()
    {
        showChoicesOnce = false;

        // With a Heroic Stand active for either owner and both units alive, another round starts.
        // Choices, confirmations and ready flags are cleared, and both card slots become "blank".
        // confirmation stays "yes", so the reveal in Update and the skip prompt in OnGUI stay off,
        // while clearing once lets OnGUI show the attack menu again.
        if (checkCard("Heroic Stand").name == "Heroic Stand" && attacker.GetComponent<unitDetails>().health > 0 && defender.GetComponent<unitDetails>().health > 0)
        {
            attackerConfirm = false;
            defenderConfirm = false;
            attackerChoice = null;
            defenderChoice = null;

            attacker.GetComponent<combatScript>().ready = false;
            defender.GetComponent<combatScript>().ready = false;

            cardManager.GetComponent<cardManager>().player1Card = new card("blank", "blank", 0, 0, -1);
            cardManager.GetComponent<cardManager>().player2Card = new card("blank", "blank", 0, 0, -1);

            once = false;
        }
        else
        {
            // Otherwise the exchange is torn down: cards and timer restored, the camera unlocked
            // and per-exchange flags cleared.
            GameObject.Find("guiManager").GetComponent<guiManager>().legendBattleCard.MoveOut();
            GameObject.Find("guiManager").GetComponent<guiManager>().fairyBattleCard.MoveOut();
            if (!rangeAttack)
            {
                thisGUI.GetComponent<guiManager>().displayTimer();
                GameObject.Find("Main Camera").GetComponent<CameraScript>().lockCamera = false;
                if (GetComponent<gameManagerScript>().playerNo == GetComponent<gameManagerScript>().playerTurn)
                {
                    thisGUI.GetComponent<guiManager>().endTurnButton.MoveIn();
                }
            }

            defender.GetComponent<combatScript>().inCombat = false;
            
            attackerChoice = null;
            defenderChoice = null;
            confirmation = null;

            if (attacker != null )
            {
                attacker.GetComponent<unitDetails>().attacking = false;
                if (attacker.GetComponent<combatScript>().fairyCharm)
                {
                    // fairyCharm floors the unit's health at 1, so a unit at -3 is set back to 1;
                    // the charm is then used up.
                    if(attacker.GetComponent<unitDetails>().health <= 1)
                    {
                        attacker.GetComponent<unitDetails>().health = 1;
                    }
                    attacker.GetComponent<combatScript>().fairyCharm = false;
                }
            }
            if (defender.GetComponent<combatScript>().fairyCharm)
            {
                if (defender.GetComponent<unitDetails>().health <= 1)
                {
                    defender.GetComponent<unitDetails>().health = 1;
                }
                defender.GetComponent<combatScript>().fairyCharm = false;
            }

            attacker.GetComponent<combatScript>().gae = false;
            attacker.GetComponent<combatScript>().elves = false;
            attacker.GetComponent<combatScript>().mjolnir = false;
            attacker.GetComponent<combatScript>().aegis = false;

            defender.GetComponent<combatScript>().gae = false;
            defender.GetComponent<combatScript>().elves = false;
            defender.GetComponent<combatScript>().mjolnir = false;
            defender.GetComponent<combatScript>().aegis = false;

            once = false;

            attacker.GetComponent<unitMovement>().moved = true;

            attacker.GetComponent<combatScript>().ready = false;
            defender.GetComponent<combatScript>().ready = false;

            attacker.GetComponent<unitMovement>().selected = false;

            attackerDamage = 0;
            defenderDamage = 0;

            attackerExtraDamge = 0;
            defenderExtraDamage = 0;

            attackerConfirm = false;
            defenderConfirm = false;

            // For melee, and only when the camera is not already heading to the selected unit, a
            // pending hepAttack is used up instead of marking hasAttacked, and the camera returns
            // after 1.5 s.
            if (!rangeAttack && !GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().movingToSelected)
            {
                if (attacker.GetComponent<combatScript>().hepAttack)
                {
                    attacker.GetComponent<combatScript>().hepAttack = false;
                }
                else
                {
                    attacker.GetComponent<unitDetails>().hasAttacked = true;
                }

                StartCoroutine(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().ReturnCamera(1.5f));
            }

            // Clearing the pair stops Update's combat and follow-up blocks, so it must come after
            // every use of attacker and defender above.
            attacker = null;
            defender = null;
            rangeAttack = false;


            // Both slots go back to "null", so the next exchange waits for two new card entries
            // before the reveal.
            cardManager.GetComponent<cardManager>().player1Card = new card("null", "null", 0, 0, -1);
            cardManager.GetComponent<cardManager>().player2Card = new card("null", "null", 0, 0, -1);

            combatEnd = true;
            gameManager.GetComponent<gameManagerScript>().dontTouch = false;
        }
    }

    /// <summary>
    /// Returns the first active card with this name and owner. A miss returns a card named "null",
    /// so callers compare .name rather than testing for null.
    /// </summary>
    card checkCard(string s, int p)
    {
        List<card> cardList = GameObject.Find("cardManager").GetComponent<cardManager>().activeCards;

        //itterate through the list of cards, if it is the given value with the given owner, return it.
        foreach (card thisCard in cardList)
        {
            if (thisCard.name == s && thisCard.owner == p)
            {
                return thisCard;
            }
        }
        return new card("null", "null", 0, 0, -1);
    }

    /// <summary>
    /// Same search matching any owner; reset uses it so a Heroic Stand from either player counts.
    /// </summary>
    card checkCard(string s)
    {
        List<card> cardList = GameObject.Find("cardManager").GetComponent<cardManager>().activeCards;

        //itterate through the list of cards, if it is the given value, return it.
        foreach (card thisCard in cardList)
        {
            if (thisCard.name == s)
            {
                return thisCard;
            }
        }
        return new card("null", "null", 0, 0, -1);
    }

    /// <summary>
    /// Marks player 1's or player 2's slot as skipped; any other number changes nothing.
    /// </summary>
    [PunRPC]
    void setBlankCard(int num)
    {
        if (num == 1)
        {
            cardManager.GetComponent<cardManager>().player1Card = new card("blank", "blank", 0, 0, -1);
        }
        else if (num == 2)
        {
            cardManager.GetComponent<cardManager>().player2Card = new card("blank", "blank", 0, 0, -1);
        }
    }

    /// <summary>
    /// Records the reveal start time before raising the flag that Update checks.
    /// </summary>
    void showCards()
    {
        cardManager.GetComponent<cardManager>().showTimer = Time.time;
        cardManager.GetComponent<cardManager>().showCards = true;
    }


    /// <summary>
    /// The int parameter fits GUI.WindowFunction. It draws stat labels at fixed offsets, and the
    /// counter line shows heavyDamage, the value combat deals on a counter against a heavy.
    /// </summary>
    public void attackerDetails(int id)
    {
        GUI.Label(new Rect(20, 20, 150, 50), "Name: " + attacker.GetComponent<unitDetails>().name);
        GUI.Label(new Rect(20, 40, 150, 50), "Health: " + attacker.GetComponent<unitDetails>().health);
        GUI.Label(new Rect(20, 60, 150, 50), "Normal Damage: " + attackerDamage);
        GUI.Label(new Rect(20, 80, 150, 50), "Heavy Damage: " + attacker.GetComponent<unitDetails>().heavyDamage);
        GUI.Label(new Rect(20, 100, 150, 50), "Counter Damage: " + attacker.GetComponent<unitDetails>().heavyDamage);
        GUI.Label(new Rect(20, 120, 150, 50), "Punch Damage: " + attacker.GetComponent<unitDetails>().punch);
    }
    public void defenderDetails(int id)
    {
        GUI.Label(new Rect(20, 20, 150, 50), "Name: " + defender.GetComponent<unitDetails>().name);
        GUI.Label(new Rect(20, 40, 150, 50), "Health: " + defender.GetComponent<unitDetails>().health);
        GUI.Label(new Rect(20, 60, 150, 50), "Normal Damage: " + defenderDamage);
        GUI.Label(new Rect(20, 80, 150, 50), "Heavy Damage: " + defender.GetComponent<unitDetails>().heavyDamage);
        GUI.Label(new Rect(20, 100, 150, 50), "Counter Damage: " + defender.GetComponent<unitDetails>().heavyDamage);
        GUI.Label(new Rect(20, 120, 150, 50), "Punch Damage: " + defender.GetComponent<unitDetails>().punch);

    }

    //Method to apply the Aegis attack.
    public void aegisStuff()
    {
        //For the attacker
        if (!attacker.GetComponent<combatScript>().aegis && attacker.GetComponent<combatScript>().aegisAttack)
        {
            //give this next bit to the host
            if (playerNo == 1)
            {
                // The reflected half damage stored by dealDamage is sent only from player 1's
                // client, while every client clears the pending values. The return stops the
                // defender's check from running in the same frame.
                GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, defender.GetComponent<PhotonView>().viewID, attacker.GetComponent<combatScript>().aegisDamage);
            }

            attacker.GetComponent<combatScript>().aegisAttack = false;
            attacker.GetComponent<combatScript>().aegisDamage = 0;
            return;
        }

        //for the defender
        else if (!defender.GetComponent<combatScript>().aegis && defender.GetComponent<combatScript>().aegisAttack)
        {
            //give this next bit to the host
            if (playerNo == 1)
            {
                // The defender's stored damage hits the attacker the same way, and can in turn
                // queue that unit's own follow-up in dealDamage.
                GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, attacker.GetComponent<PhotonView>().viewID, defender.GetComponent<combatScript>().aegisDamage);
            }

            defender.GetComponent<combatScript>().aegisAttack = false;
            defender.GetComponent<combatScript>().aegisDamage = 0;
            return;
        }
    }


    /// <summary>
    /// Slides in both players' choice icons, which setChoice has already filled, then slides them
    /// out after the duration.
    /// </summary>
    public IEnumerator displayChoice(float duration)
    {
        GameObject.Find("guiManager").GetComponent<guiManager>().legendCombatChoice.MoveIn();
        GameObject.Find("guiManager").GetComponent<guiManager>().fairyCombatChoice.MoveIn();
        
        yield return new WaitForSeconds(duration);

        GameObject.Find("guiManager").GetComponent<guiManager>().legendCombatChoice.MoveOut();
        GameObject.Find("guiManager").GetComponent<guiManager>().fairyCombatChoice.MoveOut();
        yield break;
    }

    /// <summary>
    /// Repeats Start's clearing and finds the game manager again; attacker, defender, extra damage
    /// and deathCount are left as they are.
    /// </summary>
    public void resetEverything()
    {
        attackerChoice = null;
        defenderChoice = null;
        confirmation = null;

        gameManager = GameObject.Find("gameManager");
        cardManager = null;

        attackerConfirm = false;
        defenderConfirm = false;

        rangeAttack = false;
        combatEnd = false;

        startPandora = false;
        pandora = false;

        animSet = false;

        cardManager = null;
    }
}
