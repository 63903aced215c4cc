/*
 * Runs the two-player turn loop shared over Photon. One persistent instance holds turn, timer,
 * ready and morale state, and its OnGUI, while in the scene at build index 1, drives the load
 * handshake, the turn countdown and the end of the game. Ending a turn goes through endTurnButton,
 * which sends the nextTurn RPC to every client, so each one flips playerTurn, counts the turn,
 * ticks unit effect timers, heals towers and adds morale. nextTurn then starts
 * displayTurnNotification, which shows the turn banner and later refreshes a morale bar; the
 * opening coin flip leads into the same notification for player 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class gameManagerScript : MonoBehaviour
{
    public GUIStyle turnTimer;
    public GUIStyle gameFinish;
    public GUIStyle morale;

    /// <summary>
    /// The local player's side, 1 or 2. Player 1 maps to the blue morale bar and legend banners,
    /// and player 2 to red and fairy.
    /// </summary>
    public int playerNo;
    /// <summary>
    /// The player whose turn it is. It is 0 before the match starts or after it ends, and otherwise
    /// 1 or 2, alternated by nextTurn.
    /// </summary>
    public int playerTurn;
    /// <summary>
    /// Counts each nextTurn call; endTurnDestroy reads it to time effects in turns.
    /// </summary>
    public int turnCount;
    public bool endTurn;
    public combatManager combatManager;
    public bool order;

    public bool countDown;

    public float startTime;
    public int timer = 120;
    /// <summary>
    /// Remaining turn time as a float. The countdown and the timeout check use this value, while
    /// timer is its truncated copy for display.
    /// </summary>
    public float timerTime;
    /// <summary>
    /// The single persistent instance, set by the first Awake.
    /// </summary>
    public static gameManagerScript me;

    /// <summary>
    /// 0 while the match runs; any other value ends the match and is passed to showVictory.
    /// </summary>
    public int winner;

    /// <summary>
    /// Per-turn morale income factor: each turn of that side, its meter gains 1 + 3 × morale, plus
    /// any bonus.
    /// </summary>
    public int myMorale;
    public int myMoraleMeter;
    public int theirMorale;
    public int theirMoraleMeter;

    public int myBonusMorale;
    public int theirBonusMorale;
    /// <summary>
    /// Counts down on the local player's turn starts; at zero, both bonus morale values are
    /// cleared.
    /// </summary>
    public int bonusTimer;

    public bool myReady;
    public bool theirReady;
    /// <summary>
    /// While set, the local player cannot end a turn, and the timeout waits instead of ending it.
    /// </summary>
    public bool dontTouch;

    public bool imLoadedIn;
    public bool theyreLoadedIn;

    /// <summary>
    /// Set after the first OnGUI pass in the match scene, so the coin flip and the load report
    /// happen once per match.
    /// </summary>
    private bool firstTurnNotification;

    public bool chatting;

    /// <summary>
    /// Keeps one instance across scene loads. Any later copy is destroyed at once, so the static me
    /// and its state survive.
    /// </summary>
    private void Awake()
    {
        if (me == null)
        {
            me = this;            
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Start runs only once for the kept instance, so later matches rely on resetEverything to
        // clear this state.
        playerNo = 1;
        playerTurn = 0;
        turnCount = 0;
        winner = 0;
        combatManager = GetComponent<combatManager> () as combatManager;

        myReady = false;
        theirReady = false;
        dontTouch = false;

        myMorale = 0;
        myMoraleMeter = 0;
        theirMorale = 0;
        theirMoraleMeter = 0;
        bonusTimer = 0;
        myBonusMorale = 0;
        theirBonusMorale = 0;

        order = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Once both sides are ready, the flags are cleared together with dontTouch; theirReady
        // arrives through sendReady.
        if (myReady && theirReady)
        {
            myReady = false;
            theirReady = false;
            dontTouch = false;
        }
    }

    /// <summary>
    /// Called by the other client, through the RPC sent on its first OnGUI pass, to report that it
    /// has loaded.
    /// </summary>
    [PunRPC]
    void setLoadedIn(bool hasLoaded)
    {
        theyreLoadedIn = hasLoaded;
    }

    void OnGUI()
    {
        // All match logic runs only in the scene at build index 1.
        if (Application.loadedLevel == 1)
        {
            // On the first pass, this client starts the coin flip for its side, marks itself
            // loaded, and tells the other client, which sets its theyreLoadedIn.
            if (!firstTurnNotification)
            {
                StartCoroutine(displayCoinFlip(playerNo));
                firstTurnNotification = true;
                imLoadedIn = true;
                GetComponent<PhotonView>().RPC("setLoadedIn", PhotonTargets.Others, true);
            }

            if (GameObject.Find("turnTime"))
            {
                // The clock shows 00 until both clients report being loaded.
                if (imLoadedIn && theyreLoadedIn)
                {
                    GameObject.Find("turnTime").GetComponent<UnityEngine.UI.Text>().text = timer.ToString();
                }
                else
                {
                    GameObject.Find("turnTime").GetComponent<UnityEngine.UI.Text>().text = "00";
                }
            }

            if (winner == 0)
            {
                // playerTurn 0 means the match has not started. The match starts with player 1 on
                // the first pass after both clients are loaded, and until then the timer is held
                // at 120.
                if (playerTurn == 0)
                {
                    if (imLoadedIn && theyreLoadedIn)
                    {
                        countDown = true;
                        startTime = 120;
                        timerTime = startTime;
                        timer = (int)timerTime;
                        playerTurn = 1;
                    }
                    else
                    {
                        timer = 120;
                    }
                }

                if (myReady && !theirReady)
                {
                    GUI.Label(new Rect(10, 10, 300, 30), "Waiting on opponent...", morale);
                }

                // OnGUI can run several times per frame, once per GUI event, and each call
                // subtracts half the frame's delta time. The clock's rate therefore depends on how
                // many events arrive.
                if (countDown)
                {
                    timerTime -= Time.deltaTime / 2;
                    timer = (int)timerTime;
                }

                // Only the client whose turn it is reacts to the timeout, so only one nextTurn RPC
                // is sent.
                if (timerTime <= 0 && playerNo == playerTurn)
                {
                    // A card still searching for a target is cancelled before the turn is forced
                    // to end.
                    if (GameObject.Find("cardManager").GetComponent<cardManager>().effectSearch)
                    {
                        GameObject.Find("cardManager").GetComponent<cardManager>().cancelCard();
                    }

                    // If input is locked or the camera is moving, the clock is pinned at 0 and the
                    // rest of OnGUI is skipped. The check repeats on later calls until the turn
                    // can end.
                    if (dontTouch || GameObject.Find("Main Camera").GetComponent<CameraScript>().movingToAction)
                    {
                        timerTime = 0;
                        return;
                    }

                    GameObject.Find("guiManager").GetComponent<guiManager>().endTurnButton.MoveOut();
                    endTurnButton();
                }

            }
            else
            {
                // Setting playerTurn to 0 makes this run once, so the victory screen starts a
                // single time and input stays locked.
                if (playerTurn != 0)
                {
                    playerTurn = 0;
                    StartCoroutine(GameObject.Find("guiManager").GetComponent<guiManager>().showVictory(winner));
                    dontTouch = true;
                }
            }
        }
    }

    /// <summary>
    /// Ignored unless it is the local player's turn, input is unlocked and the camera is still. The
    /// RPC goes to all clients, this one included, so every client applies the same turn change.
    /// </summary>
    public void endTurnButton()
    {
        if (dontTouch || playerTurn != playerNo || GameObject.Find("Main Camera").GetComponent<CameraScript>().movingToAction) { return; }

        GetComponent<PhotonView>().RPC("nextTurn", PhotonTargets.All);
    }

    

    /// <summary>
    /// Applies one turn change on every client. The branch is chosen by the outgoing player; from
    /// the flip onward, playerTurn holds the incoming player, which the unit loop, tower healing
    /// and morale all use.
    /// </summary>
    [PunRPC]
    void nextTurn()
    {
        if (playerTurn == playerNo)
        {
            // Logs, on the outgoing player's client only, how long the turn took, measured from
            // the 120-second start.
            Debug.Log("Turn time taken: " + (120 - timer).ToString());
        }
        if (playerTurn == 1)
        {
            GameObject.Find("timeCard").GetComponent<Animator>().SetInteger("playerTurn", 1);

            // The incoming player's client shows its end turn button and advances the tooltip turn
            // number.
            if (playerNo == 2)
            {
                GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().endTurnButton.MoveIn(eGUIMove.Self);
                GetComponent<tooltipManager>().turnNo++;
            }


            playerTurn++;
            turnCount++;

            // A pending Pandora effect becomes active as play passes to player 2, and it is
            // cleared when play returns to player 1.
            if (combatManager.startPandora)
            {
                combatManager.startPandora = false;
                combatManager.pandora = true;
            }

            GameObject.FindGameObjectWithTag("SiegeEngine").GetComponent<siegeMoveScript>().everAfter = false;
        }
        else
        {
            GameObject.Find("timeCard").GetComponent<Animator>().SetInteger("playerTurn", 2);

            if (playerNo == 1)
            {
                GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().endTurnButton.MoveIn(eGUIMove.Self);
                GetComponent<tooltipManager>().turnNo++;
            }

            playerTurn--;
            turnCount++;

            if (combatManager.pandora)
            {
                combatManager.pandora = false;
            }
        }


        // Every unit is reset for the new turn. Effects owned by the incoming player tick here, so
        // they run down only on their owner's turns.
        GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");
        foreach (GameObject unit in units)
        {
            if (unit.GetComponent<unitDetails>().player == playerTurn && unit.GetComponent<combatScript>().thumbelinaAdvantage)
            {
                unit.GetComponent<combatScript>().thumbelinaAdvantage = false;
                unit.GetComponent<combatScript>().changed = false;
            }

            if (unit.GetComponent<unitDetails>().player == playerTurn && unit.GetComponent<combatScript>().magicCarpet)
            {
                unit.GetComponent<combatScript>().magicCarpet = false;
            }

            unit.GetComponent<unitMovement>().moved = false;
            unit.GetComponent<unitMovement>().selected = false;
            if (unit.GetComponent<combatScript>().hepAttack)
            {
                unit.GetComponent<combatScript>().hepAttack = false;
            }
            unit.GetComponent<unitDetails>().hasAttacked = false;
            unit.GetComponent<unitDetails>().attacking = false;
            unit.GetComponent<unitDetails>().moving = false;

            // deathTimer counts down only on its owner's turns and stops at 0.
            if (unit.GetComponent<unitDetails>().player == playerTurn && unit.GetComponent<unitDetails>().deathTimer > 0)
            {
                unit.GetComponent<unitDetails>().deathTimer--;
            }

            // Restores white on all of the unit's renderer materials and clears its grey flag.
            Renderer[] pRend = unit.GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in pRend)
            {
                rend.material.color = new Color(1, 1, 1);
            }
            unit.GetComponent<unitDetails>().grey = false;

            if (unit.GetComponent<unitDetails>().player == playerTurn)
            {
                //when ragnarok wears off, restore health if they havent died
                if (unit.GetComponent<unitDetails>().ragnarok)
                {
                    unit.GetComponent<unitDetails>().ragnarok = false;
                    if (unit.GetComponent<unitDetails>().deathTimer == -1)
                    {
                        unit.GetComponent<unitDetails>().health = unit.GetComponent<unitDetails>().ragOriginalHealth;
                    }
                    unit.GetComponent<unitDetails>().ragOriginalHealth = 0;
                }

                // The effect timers share one pattern: a positive value counts down, and 0 ends
                // the effect, clearing the flag and setting the timer to -1, which no branch
                // touches. For example, appleTimer 2 becomes 1, then 0, and the apple ends on the
                // owner's third turn start.
                if (unit.GetComponent<unitDetails>().appleTimer > 0)
                {
                    unit.GetComponent<unitDetails>().appleTimer--;
                }
                else if (unit.GetComponent<unitDetails>().appleTimer == 0)
                {
                    unit.GetComponent<unitDetails>().apple = false;
                    unit.GetComponent<unitDetails>().appleTimer = -1;
                }

                if (unit.GetComponent<unitDetails>().gleipnirTimer > 0)
                {
                    unit.GetComponent<unitDetails>().gleipnirTimer--;
                }
                else if (unit.GetComponent<unitDetails>().gleipnirTimer == 0)
                {
                    unit.GetComponent<unitMovement>().gleipnir = false;
                    unit.GetComponent<unitDetails>().gleipnir = false;
                    unit.GetComponent<unitDetails>().gleipnirTimer = -1;
                }

                // Unlike the other timers, sharpen also takes 2 from normalDamage on each tick and
                // again on expiry.
                if (unit.GetComponent<unitDetails>().sharpenTimer > 0)
                {
                    unit.GetComponent<unitDetails>().sharpenTimer--;
                    unit.GetComponent<unitDetails>().normalDamage -= 2;
                }
                else if (unit.GetComponent<unitDetails>().sharpenTimer == 0)
                {
                    unit.GetComponent<unitDetails>().sharpen = false;
                    unit.GetComponent<unitDetails>().sharpenTimer = -1;
                    unit.GetComponent<unitDetails>().normalDamage -= 2;
                }

                if (unit.GetComponent<unitDetails>().bargainTimer > 0)
                {
                    unit.GetComponent<unitDetails>().bargainTimer--;
                }
                else if (unit.GetComponent<unitDetails>().bargainTimer == 0)
                {
                    unit.GetComponent<unitDetails>().bargain = false;
                    unit.GetComponent<unitDetails>().bargainTimer = -1;
                    unit.GetComponent<unitDetails>().bargainDamage = 0;
                }

                if (unit.GetComponent<unitMovement>().glassTimer > 0)
                {
                    unit.GetComponent<unitMovement>().glassTimer--;
                }
                else if (unit.GetComponent<unitMovement>().glassTimer == 0)
                {
                    unit.GetComponent<unitMovement>().glassSlipper = false;
                    unit.GetComponent<unitMovement>().glassTimer = -1;
                }

                if (unit.GetComponent<unitMovement>().evacuateTimer > 0)
                {
                    unit.GetComponent<unitMovement>().evacuateTimer--;
                }
                else if (unit.GetComponent<unitMovement>().evacuateTimer == 0)
                {
                    unit.GetComponent<unitMovement>().evacuate = false;
                    unit.GetComponent<unitMovement>().evacuateTimer = -1;
                }

                // hot and truth last only until their owner's next turn begins.
                if (unit.GetComponent<combatScript>().hot)
                {
                    unit.GetComponent<combatScript>().hot = false;
                }

                if (unit.GetComponent<combatScript>().truth)
                {
                    unit.GetComponent<combatScript>().truth = false;
                }

            }

            // These units belong to the player whose turn just ended.
            if (unit.GetComponent<unitDetails>().player != playerTurn)
            {
                if (unit.GetComponent<unitMovement>().glassSlipper)
                {
                    unit.GetComponent<unitMovement>().glassSlipper = false;
                }

                // The witch curse ticks when its owner's turn ends. Because the zero check follows
                // the decrement, it clears in the same pass: a timer of 1 becomes 0, and the curse
                // lifts at once, giving back 5 damage.
                if (unit.GetComponent<unitDetails>().witchCurseTimer > 0)
                {
                    unit.GetComponent<unitDetails>().witchCurseTimer--;
                }

                if (unit.GetComponent<unitDetails>().witchCurseTimer == 0)
                {
                    unit.GetComponent<unitDetails>().witchCurse = false;
                    unit.GetComponent<unitDetails>().witchCurseTimer = -1;
                    unit.GetComponent<unitDetails>().normalDamage += 5;
                }
            }
        }
        GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().displaySelectedOptions(null, true);
        GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().moved = false;
        // Restarts the clock for the new turn from startTime, which OnGUI set to 120.
        timerTime = (int)startTime;

        GameObject[] capturePoint = GameObject.FindGameObjectsWithTag("capturePoint");

        foreach (GameObject point in capturePoint)
        {
            // Healing towers act for points whose owner is not the player now starting.
            if (point.GetComponent<capturePoint>().healing && point.GetComponent<capturePoint>().ownedBy != playerTurn)
            {
                point.GetComponent<capturePoint>().healingTower();
            }
        }

        // Morale income goes to the incoming side as 1 + 3 × morale + bonus. For example, morale 2
        // and bonus 1 add 8 to the meter and the same 8 to that side's gained display.
        if (playerTurn == playerNo)
        {
            myMoraleMeter += 1 + (myMorale * 3);
            myMoraleMeter += myBonusMorale;

            // Player 1's side always uses the blue bar and player 2's the red bar, on both
            // clients.
            if (playerNo == 1)
            {
                GameObject.Find("moraleBlue").GetComponent<moraleGUI>().gained += (myBonusMorale + 1 + (myMorale * 3));
            }
            else
            {
                GameObject.Find("moraleRed").GetComponent<moraleGUI>().gained += (myBonusMorale + 1 + (myMorale * 3));
            }
        }
        else
        {
            theirMoraleMeter += 1 + (theirMorale * 3);
            theirMoraleMeter += theirBonusMorale;

            if (playerNo == 1)
            {
                GameObject.Find("moraleRed").GetComponent<moraleGUI>().gained += (theirBonusMorale + 1 + (theirMorale * 3));
            }
            else
            {
                GameObject.Find("moraleBlue").GetComponent<moraleGUI>().gained += (theirBonusMorale + 1 + (theirMorale * 3));
            }
        }

        // The bonus counts down only when the local player's turn starts, and once it is 0, the
        // next turn change clears both bonuses. For example, bonusTimer 1 drops to 0 at my turn,
        // and the opponent's following turn clears them.
        if (playerTurn == playerNo && bonusTimer > 0)
        {
            bonusTimer--;
        }
        else if (bonusTimer == 0)
        {
            myBonusMorale = 0;
            theirBonusMorale = 0;
        }
        StartCoroutine(displayTurnNotification(2, playerTurn));
    }

    [PunRPC]
    void sendReady(bool isReady)
    {
        theirReady = isReady;
    }

    /// <summary>
    /// Returns match state to starting values for another match; playerNo and the clock are left as
    /// they are. Clearing firstTurnNotification and the loaded flags makes the next load of the
    /// match scene replay the coin flip and the handshake.
    /// </summary>
    public void resetEverything()
    {
        playerTurn = 0;
        turnCount = 0;
        winner = 0;
        combatManager = GetComponent<combatManager>() as combatManager;

        myReady = false;
        theirReady = false;
        dontTouch = false;

        myMorale = 0;
        myMoraleMeter = 0;
        theirMorale = 0;
        theirMoraleMeter = 0;
        bonusTimer = 0;
        myBonusMorale = 0;
        theirBonusMorale = 0;

        firstTurnNotification = false;
        imLoadedIn = false;
        theyreLoadedIn = false;
    }

    /// <summary>
    /// Shows the side's coin for 2.5 seconds: the legend coin for player 1, otherwise the fairy
    /// coin. After another half second, it shows the banner for player 1's turn, which opens every
    /// match.
    /// </summary>
    public IEnumerator displayCoinFlip(int player)
    {
        if (player == 1)
        {
            GameObject.Find("coinLegend").transform.GetChild(0).GetComponent<Animator>().enabled = true;
            GameObject.Find("coinLegend").transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
            yield return new WaitForSeconds(2.5f);
            GameObject.Find("coinLegend").transform.GetChild(0).GetComponent<Animator>().enabled = false;
            GameObject.Find("coinLegend").transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            GameObject.Find("coinFairy").transform.GetChild(0).GetComponent<Animator>().enabled = true;
            GameObject.Find("coinFairy").transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
            yield return new WaitForSeconds(2.5f);
            GameObject.Find("coinFairy").transform.GetChild(0).GetComponent<Animator>().enabled = false;
            GameObject.Find("coinFairy").transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
            // The fairy coin's second child, a light, is also switched off.
            GameObject.Find("coinFairy").transform.GetChild(1).GetComponent<Light>().enabled = false;
        }

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(displayTurnNotification(2, 1));
    }

    /// <summary>
    /// player picks the banner side, 1 for legend and otherwise fairy, and playerNo picks the own
    /// or enemy variant; the banner hides after duration seconds.
    /// </summary>
    public IEnumerator displayTurnNotification(float duration, int player)
    {
        if (player == 1)
        {
            if (playerNo == 1)
            {
                GameObject.Find("legendTurn").GetComponent<GEAnim>().MoveIn(eGUIMove.Self);
                yield return new WaitForSeconds(duration);
                GameObject.Find("legendTurn").GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
            }
            else
            {
                GameObject.Find("legendTurnEnemy").GetComponent<GEAnim>().MoveIn(eGUIMove.Self);
                yield return new WaitForSeconds(duration);
                GameObject.Find("legendTurnEnemy").GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
            }
        }
        else
        {
            if (playerNo == 1)
            {
                GameObject.Find("fairyTurnEnemy").GetComponent<GEAnim>().MoveIn(eGUIMove.Self);
                yield return new WaitForSeconds(duration);
                GameObject.Find("fairyTurnEnemy").GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
            }
            else
            {
                GameObject.Find("fairyTurn").GetComponent<GEAnim>().MoveIn(eGUIMove.Self);
                yield return new WaitForSeconds(duration);
                GameObject.Find("fairyTurn").GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
            }
        }

        // Owned points are found from the playerTurn field, not the player argument. Each point
        // the current player owns bumps its morale, and the current player's own client also marks
        // a gain_morale tooltip event.
        GameObject[] thesePoints = GameObject.FindGameObjectsWithTag("capturePoint");
        List<GameObject> playerPoints = new List<GameObject>();

        foreach(GameObject point in thesePoints)
        {
            if (point.GetComponent<capturePoint>().ownedBy == playerTurn)
            {
                playerPoints.Add(point);

                if (playerNo == playerTurn)
                {
                    StartCoroutine(GetComponent<tooltipManager>().markEvent("gain_morale", point));
                }
                StartCoroutine(point.GetComponent<capturePoint>().bumpMorale(1.5f));
            }
        }
        
        // When points were bumped, the bar refresh waits 3 seconds on the current player's client
        // and 4.5 on the other; with no owned points, it refreshes at once. The refreshed bar is
        // the current player's side: blue for player 1, red for player 2.
        if (playerPoints.Count > 0)
        {
            if (playerNo == playerTurn)
            {
                if (playerNo == 1)
                {
                    yield return new WaitForSeconds(3f);
                    StartCoroutine(GameObject.Find("moraleBlue").GetComponent<moraleGUI>().updateGUI());
                }
                else
                {
                    yield return new WaitForSeconds(3f);
                    StartCoroutine(GameObject.Find("moraleRed").GetComponent<moraleGUI>().updateGUI());
                }
            }
            else
            {
                if (playerNo == 1)
                {
                    yield return new WaitForSeconds(4.5f);
                    StartCoroutine(GameObject.Find("moraleRed").GetComponent<moraleGUI>().updateGUI());
                }
                else
                {
                    yield return new WaitForSeconds(4.5f);
                    StartCoroutine(GameObject.Find("moraleBlue").GetComponent<moraleGUI>().updateGUI());
                }
            }
        }
        else
        {
            if (playerNo == playerTurn)
            {
                if (playerNo == 1)
                {
                    StartCoroutine(GameObject.Find("moraleBlue").GetComponent<moraleGUI>().updateGUI());
                }
                else
                {
                    StartCoroutine(GameObject.Find("moraleRed").GetComponent<moraleGUI>().updateGUI());
                }
            }
            else
            {
                if (playerNo == 1)
                {
                    StartCoroutine(GameObject.Find("moraleRed").GetComponent<moraleGUI>().updateGUI());
                }
                else
                {
                    StartCoroutine(GameObject.Find("moraleBlue").GetComponent<moraleGUI>().updateGUI());
                }
            }
        }
    }
}
