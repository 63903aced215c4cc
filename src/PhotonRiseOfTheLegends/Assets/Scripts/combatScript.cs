/*
 * Handles attack targeting and combat setup for a unit, siege engine, town or tile on a networked
 * grid. While a unit is attacking, Update searches outward across the grid for enemies in range,
 * fills attackList and tileList, and marks those tiles as valid attacks; once the unit is neither
 * attacking nor defending, the lists and tile marks are cleared again and death is handled. A
 * mouse click on a target finds the attacking unit that listed it and sends Photon RPCs. For
 * units, the RPCs load attacker and defender into the shared combatManager; siege engines and
 * towns are damaged directly through damageNonUnit. The RPC handlers run on every client, so each
 * copy updates the same objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class combatScript : MonoBehaviour {

    // list of unit's attacks
    public List<GameObject> attackList;
    /// <summary>
    /// Tiles marked validAttack during the search, kept so the marks can be undone later; the
    /// unit's own tile is never added.
    /// </summary>
    public List<GameObject> tileList;

    public GameObject gameManager;

    //--------------------------------------------------------------------------------------
    //unit stats

    public int playerNo;
    /// <summary>
    /// Whose turn it is; copied at Start and refreshed every Update for units, and compared against
    /// a target's player to tell friend from foe.
    /// </summary>
    public int playerTurn;

    /// <summary>
    /// Base search distance in grid steps; Start sets it to 1, and Update widens it for siege
    /// towers (+3) and the truth flag (+1).
    /// </summary>
    public int attackRange;

    public Vector3 worldPosition = Vector3.zero;
    //position in grid
    public Vector2 gridPosition = Vector2.zero;

    /// <summary>
    /// On a clicked target, the unit attacking it; the attacker's attackTarget points back at the
    /// target, and both are cleared when the attacker's lists are cleared.
    /// </summary>
    public GameObject attackedBy;
    public GameObject attackTarget;

    /// <summary>
    /// Set by the onewayAttack RPC on an attacker that lacks the truth flag.
    /// </summary>
    public bool siegeAttack;

    public bool thumbelinaAdvantage;
    public bool magicCarpet;
    private Vector3 origScale;
    private Vector3 origPosition;
    /// <summary>
    /// Set to true on the first Update that runs for a non-tile object.
    /// </summary>
    public bool changed;

    public bool fairyCharm;
    public bool aegis;
    public bool aegisAttack;
    public int aegisDamage;

    public bool gothels;
    public bool gothelHeal;
    public int gothelAmount;

    public bool hepAttack;
    public bool hot;

    public bool truth;
    public bool gae;
    public bool mjolnir;

    public bool elves;
    //--------------------------------------------------------------

    public bool inCombat;
    public bool ready;

    /// <summary>
    /// Prefab taken from the CFX_SpawnSystem pool when the unit dies.
    /// </summary>
    public GameObject deathEffect;

    /// <summary>
    /// Photon view ID of this unit, passed in RPCs so every client can find the same object; only
    /// set for objects tagged "Unit".
    /// </summary>
    public int id;

    // Use this for initialization
    void Start () {
        attackRange = 1;

        gameManager = GameObject.Find("gameManager");
	    if (this.tag == "Unit")
        {
            playerNo = gameManager.GetComponent<gameManagerScript>().playerNo;
            playerTurn = gameManager.GetComponent<gameManagerScript>().playerTurn;
            id = gameObject.GetComponent<PhotonView>().viewID;
        }


        origScale = transform.localScale;
        origPosition = transform.localPosition;
        thumbelinaAdvantage = false;
        magicCarpet = false;
        changed = false;
        fairyCharm = false;
        aegis = false;
        aegisAttack = false;
        aegisDamage = 0;

        gothels = false;
        gothelHeal = false;
        gothelAmount = 0;
        
        hepAttack = false;
        hot = false;

        truth = false;
        ready = false;
        gae = false;
        mjolnir = false;

        elves = false;
    }
	
	// Update is called once per frame
	void Update () {

        if(this.tag == "Tile")
        {
            return;
        }

        // Grid y is the world z axis, so a unit at world (3, 0.5, 4) has gridPosition (3, 4).
        gridPosition.x = transform.position.x;
        gridPosition.y = transform.position.z;
        worldPosition = transform.position;


        if (thumbelinaAdvantage && !changed)
        {
            changed = true;
        }
        else if (!thumbelinaAdvantage && !changed)
        {
            changed = true;
        }

        if (this.tag == "Unit")
        {
            // Turn is re-read every frame so findSquares and isMine see the current player.
            playerTurn = gameManager.GetComponent<gameManagerScript>().playerTurn;

            if (transform.GetComponent<unitDetails>().attacking)
            {
                // Search range picks the first matching case: a siege tower gives 1 + 3 = 4 steps,
                // truth gives 2, anything else gives attackRange.
                if (transform.GetComponent<unitDetails>().occupyingSiegeTower)
                {
                    findSquares(gridPosition, attackRange + 3, false, 0);
                }
                else if (truth)
                {
                    findSquares(gridPosition, attackRange + 1, false, 0);
                }
                else
                {
                    findSquares(gridPosition, attackRange, false, 0);
                }

                
                // A unit that reaches zero health while attacking drops both flags, so the next
                // frame goes to the cleanup and death branch below.
                if (this.GetComponent<unitDetails>().health <= 0)
                {
                    this.GetComponent<unitDetails>().defending = false;
                    this.GetComponent<unitDetails>().attacking = false;
                }
            }
            else if (!transform.GetComponent<unitDetails>().defending)
            {
                // Undoes the previous search: every target loses its attacker links and the tile
                // it stands on loses its validAttack mark.
                foreach (GameObject thisOne in attackList)
                {
                    if (thisOne == null)
                    {
                        continue;
                    }
                    thisOne.GetComponent<combatScript>().attackedBy = null;
                    thisOne.GetComponent<combatScript>().attackTarget = null;
                    GameObject attackedTile = null;

                    if (thisOne.tag == "Unit")
                    {
                        attackedTile = thisOne.GetComponent<unitMovement>().currentTile;
                    }
                    else if (thisOne.tag == "SiegeEngine")
                    {
                        // Siege engines have both their current and previous tile unmarked.
                        attackedTile = thisOne.GetComponent<siegeMoveScript>().currentTile;
                        attackedTile.GetComponent<TileScript>().validAttack = false;
                        attackedTile = thisOne.GetComponent<siegeMoveScript>().previousTile;
                    }
                    else if (thisOne.tag == "Town")
                    {
                        attackedTile = thisOne.GetComponent<townScript>().myTile;
                    }

                    attackedTile.GetComponent<TileScript>().validAttack = false;
                    
                    
                }

                // Lists are emptied after unmarking, so this runs once per search and later frames
                // loop over empty lists.
                attackList.Clear();
                foreach (GameObject thisTile in tileList)
                {
                    thisTile.GetComponent<TileScript>().validAttack = false;
                }
                tileList.Clear();


                // Death is handled only while deathTimer is negative. Setting it from
                // deathIncrement stops this block from running again on the next frame.
                if (this.GetComponent<unitDetails>().health <= 0 && this.GetComponent<unitDetails>().deathTimer < 0)
                {
                    // fairyCharm keeps the unit alive at 1 health instead of removing it.
                    if (fairyCharm)
                    {
                        this.GetComponent<unitDetails>().health = 1;
                    }
                    else
                    {
                        if (playerNo == playerTurn)
                        {
                            Debug.Log("Death: " + this.gameObject.name + ", Died at: " + this.GetComponent<unitMovement>().currentTile.name + " on turn: " + gameManager.GetComponent<gameManagerScript>().turnCount);
                        }
                        // Plays the death effect where the unit stood, frees its tile, and moves
                        // it off the board to (100, 0.5, 100).
                        GameObject effect = CFX_SpawnSystem.GetNextObject(deathEffect, true);
                        effect.transform.position = transform.position;
                        this.GetComponent<unitMovement>().currentTile.GetComponent<TileScript>().holding = null;
                        transform.position = new Vector3(100, 0.5f, 100);
                        this.GetComponent<unitDetails>().deathTimer = this.GetComponent<unitDetails>().deathIncrement;
                        // Each death raises deathIncrement, so the next death of this unit starts
                        // with a timer one higher.
                        this.GetComponent<unitDetails>().deathIncrement++;
                        gameManager.GetComponent<combatManager>().deathCount++;
                    }
                }
            }
           
        }
    }

   
    void OnGUI()
    {
    }

    void OnMouseDown()
    {
        runCombatMouseDown();
    }

    /// <summary>
    /// Public so click handling can be triggered from elsewhere as well as from OnMouseDown.
    /// Nothing happens while the pointer is over UI or the card manager is searching for an effect
    /// target. A unit target is engaged by every attacking unit that listed it. A siege engine or
    /// town is damaged by every qualifying unit in one click.
    /// </summary>
    public void runCombatMouseDown()
    {
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() &&
            !GameObject.Find("cardManager").GetComponent<cardManager>().effectSearch)
        {
            // Units under thumbelinaAdvantage or magicCarpet cannot be picked as targets. A unit
            // is only attackable when it is not on the side whose turn it is, and only during the
            // local player's turn.
            if (this.tag == "Unit" && !thumbelinaAdvantage && !magicCarpet)
            {
                if (!isMine(this.gameObject))
                {
                    if (playerTurn == gameManager.GetComponent<gameManagerScript>().playerNo)
                    {
                        GameObject[] theUnits = GameObject.FindGameObjectsWithTag("Unit");
                        foreach (GameObject thisUnit in theUnits)
                        {
                            if (thisUnit.GetComponent<unitDetails>().attacking)
                            {
                                if (isInList(thisUnit.GetComponent<combatScript>().attackList, this.gameObject))
                                {
                                    attackedBy = thisUnit;
                                    attackedBy.GetComponent<combatScript>().attackTarget = this.gameObject;
                                    // Turns the two units to face each other. The y axis is tested
                                    // before x, so for a diagonal pair the y difference decides.
                                    // Example: an attacker at y 5 and a target at y 3 gives the
                                    // target 0° and the attacker 180°.
                                    if (attackedBy.GetComponent<unitMovement>().gridPosition.y > this.gridPosition.y)
                                    {
                                        this.transform.rotation = Quaternion.Euler(0, 0, 0);
                                        attackedBy.transform.rotation = Quaternion.Euler(0, 180, 0);
                                    }
                                    else if (attackedBy.GetComponent<unitMovement>().gridPosition.y < this.gridPosition.y)
                                    {
                                        this.transform.rotation = Quaternion.Euler(0, 180, 0);
                                        attackedBy.transform.rotation = Quaternion.Euler(0, 0, 0);
                                    }
                                    else if (attackedBy.GetComponent<unitMovement>().gridPosition.x > this.gridPosition.x)
                                    {
                                        this.transform.rotation = Quaternion.Euler(0, 90, 0);
                                        attackedBy.transform.rotation = Quaternion.Euler(0, 270, 0);
                                    }
                                    else if (attackedBy.GetComponent<unitMovement>().gridPosition.x < this.gridPosition.x)
                                    {
                                        this.transform.rotation = Quaternion.Euler(0, 270, 0);
                                        attackedBy.transform.rotation = Quaternion.Euler(0, 90, 0);
                                    }
                                    // Siege towers and truth units attack one way: the defender
                                    // gets damage 0 and the choice "counter", and the GUI confirms
                                    // the attack at once.
                                    if (attackedBy.GetComponent<unitDetails>().occupyingSiegeTower || attackedBy.GetComponent<combatScript>().truth)
                                    {
                                        GameObject.Find("gameManager").GetComponent<combatManager>().rangeAttack = true;
                                        GameObject.Find("guiManager").GetComponent<guiManager>().oneWayAttack = false;
                                        GameObject.Find("guiManager").GetComponent<guiManager>().oneWayConfirm();
                                        // truth is tested first, so a unit that has truth and also
                                        // holds a tower uses its normalDamage rather than the
                                        // fixed 8.
                                        if (attackedBy.GetComponent<combatScript>().truth)
                                        {
                                            this.GetComponent<PhotonView>().RPC("setCombatStats", PhotonTargets.All, attackedBy.GetComponent<PhotonView>().viewID, attackedBy.GetComponent<unitDetails>().normalDamage, "onewayAttack", attackedBy.transform.rotation);
                                        }
                                        else if (attackedBy.GetComponent<unitDetails>().occupyingSiegeTower)
                                        {
                                            this.GetComponent<PhotonView>().RPC("setCombatStats", PhotonTargets.All, attackedBy.GetComponent<PhotonView>().viewID, 8, "onewayAttack", attackedBy.transform.rotation);
                                            Debug.Log("Cannon Tower attacked unit from: " + this.attackedBy.GetComponent<unitMovement>().currentTile.name);
                                        }

                                        this.GetComponent<PhotonView>().RPC("setCombatStats", PhotonTargets.All, id, 0, "onewayDefend", this.transform.rotation);
                                    }
                                    else
                                    {
                                        // Melee exchange: both sides send their normalDamage. The
                                        // attacker must be set before the defender, because the
                                        // combat manager fills separate attacker and defender
                                        // slots.
                                        this.GetComponent<PhotonView>().RPC("setCombatStats", PhotonTargets.All, attackedBy.GetComponent<PhotonView>().viewID, attackedBy.GetComponent<unitDetails>().normalDamage, "attacker", attackedBy.transform.rotation);
                                        this.GetComponent<PhotonView>().RPC("setCombatStats", PhotonTargets.All, id, this.transform.GetComponent<unitDetails>().normalDamage, "defender", this.transform.rotation);

                                        MonoBehaviour.print("cards Called");
                                        // Character cards are shown only when this unit belongs to
                                        // a player other than the local one and it is not already
                                        // in combat.
                                        if (this.gameObject.GetComponent<unitDetails>().player != playerNo && !inCombat)
                                        {
                                            GameObject.FindGameObjectWithTag("guiManager").GetComponent<guiManager>().displayCharacterCards();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //Picking Siege Engine
            else if (this.tag == "SiegeEngine")
            {
                // Only player 2 units that are attacking, have not yet attacked, and have this
                // engine in their attackList can damage it. A unit in a siege tower deals a fixed
                // 21; any other unit deals its normalDamage.
                GameObject[] theUnits = GameObject.FindGameObjectsWithTag("Unit");
                foreach (GameObject thisUnit in theUnits)
                {
                    if (!thisUnit.GetComponent<unitDetails>().hasAttacked && thisUnit.GetComponent<unitDetails>().attacking && thisUnit.GetComponent<unitDetails>().player == 2 && isInList(thisUnit.GetComponent<combatScript>().attackList, this.gameObject))
                    {
                        if (thisUnit.GetComponent<unitDetails>().occupyingSiegeTower)
                        {
                            this.GetComponent<PhotonView>().RPC("damageNonUnit", PhotonTargets.All, this.GetComponent<PhotonView>().viewID, thisUnit.GetComponent<PhotonView>().viewID, 21);
                            Debug.Log("Cannon Tower attacked Siege Engine from: " + thisUnit.GetComponent<unitMovement>().currentTile.name);
                        }
                        else
                        {
                            this.GetComponent<PhotonView>().RPC("damageNonUnit", PhotonTargets.All, this.GetComponent<PhotonView>().viewID, thisUnit.GetComponent<PhotonView>().viewID, thisUnit.GetComponent<unitDetails>().normalDamage);
                        }
                    }
                }
            }
            else if (this.tag == "Town")
            {
                // Towns work the same way, except only player 1 units may attack them.
                foreach (GameObject thisUnit in GameObject.FindGameObjectsWithTag("Unit"))
                    if (!thisUnit.GetComponent<unitDetails>().hasAttacked && thisUnit.GetComponent<unitDetails>().attacking && thisUnit.GetComponent<unitDetails>().player == 1 && isInList(thisUnit.GetComponent<combatScript>().attackList, this.gameObject))
                        this.GetComponent<PhotonView>().RPC("damageNonUnit", PhotonTargets.All, this.GetComponent<PhotonView>().viewID, thisUnit.GetComponent<PhotonView>().viewID, thisUnit.GetComponent<unitDetails>().normalDamage);
            }
        }

    }

    /// <summary>
    /// Linear search by reference using Unity's object equality. It returns false for an empty list
    /// and is used to keep attackList and tileList free of duplicates.
    /// </summary>
    bool isInList(List<GameObject> l, GameObject value)
    {
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i] == value)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Recursive search over the grid, reaching every tile within Manhattan distance range of
    /// start. Tiles are found by name, for example "(3,4)". From (3,4) with range 1, count 0 checks
    /// (3,4) itself, and count 1 checks (4,4), (2,4), (3,5) and (3,3); their own calls stop at
    /// count 2. Visited tiles are not tracked, so each step makes four more calls: range 4 makes up
    /// to 1 + 4 + 16 + 64 + 256 = 341 calls per frame.
    /// </summary>
    void findSquares(Vector2 start, int range, bool fullSearchRange, int count)
    {
        if (count <= range)
        {
            GameObject currentSquare = GameObject.Find("(" + start.x + "," + start.y + ")");

            // The search stops at the start if the start tile object is already in attackList.
            if (count == 0 && isInList(attackList, currentSquare))
            {
                return;
            }

            if (currentSquare != null || count == 0)
            {
                if(currentSquare.GetComponent<TileScript>().holding != null)
                {
                    GameObject existing = currentSquare.GetComponent<TileScript>().holding;

                    if(existing.tag == "Unit")
                    {
                        // Only enemy units (player not equal to playerTurn) are added. Siege
                        // engines are added only for player 2 attackers and towns only for player
                        // 1 attackers, matching the checks in runCombatMouseDown.
                        if (existing.GetComponent<unitDetails>().player != playerTurn && !isInList(attackList, currentSquare.GetComponent<TileScript>().holding))
                        {
                            attackList.Add(currentSquare.GetComponent<TileScript>().holding);
                        }
                    }
                    else if(existing.tag == "SiegeEngine")
                    {
                        if (this.GetComponent<unitDetails>().player == 2 && !isInList(attackList, currentSquare.GetComponent<TileScript>().holding))
                        {
                            attackList.Add(currentSquare.GetComponent<TileScript>().holding);
                        }
                    }
                    else if (existing.tag == "Town")
                    {
                        if (this.GetComponent<unitDetails>().player == 1 && !isInList(attackList, currentSquare.GetComponent<TileScript>().holding))
                        {
                            attackList.Add(currentSquare.GetComponent<TileScript>().holding);
                        }
                    }

                }

                // count != 0 keeps the attacker's own tile out of tileList and unmarked.
                if (!isInList(tileList, currentSquare) && count != 0)
                {
                    tileList.Add(currentSquare);
                    currentSquare.GetComponent<TileScript>().validAttack = true;
                }

                findSquares(new Vector2(start.x + 1, start.y), range, fullSearchRange, count + 1);
                findSquares(new Vector2(start.x - 1, start.y), range, fullSearchRange, count + 1);
                findSquares(new Vector2(start.x, start.y + 1), range, fullSearchRange, count + 1);
                findSquares(new Vector2(start.x, start.y - 1), range, fullSearchRange, count + 1);
            }
        }
    }

    /// <summary>
    /// A thing is counted as "mine" when its player matches the current turn, not the local
    /// playerNo. The thing must have a unitDetails component.
    /// </summary>
    public bool isMine(GameObject thing)
    {
        if (thing.GetComponent<unitDetails>().player == playerTurn)
        {
            return true;
        }

        return false;
    }

    [PunRPC]
    void onewayAttack(int thisUnit, int damage, string position)
    {
        if (position == "defender")
        {
            PhotonView temp = PhotonView.Find(thisUnit);
            if (temp.GetComponent<combatScript>().hot)
            {
                temp.GetComponent<unitDetails>().health -= Mathf.RoundToInt(damage * 1.5f);
            }
            else
            {
                temp.GetComponent<unitDetails>().health -= damage;
            }
        }
        else if (position == "attacker")
        {
            PhotonView temp = PhotonView.Find(thisUnit);
            if (!temp.GetComponent<combatScript>().truth)
            {
                temp.GetComponent<combatScript>().siegeAttack = true;
            }
        }
    }

    [PunRPC]
    void setCombatStats(int thisUnit, int damage, string position, Quaternion rotate)
    {
        PhotonView temp = PhotonView.Find(thisUnit);
        temp.transform.rotation = rotate;
        if (position == "attacker")
        {
            gameManager.GetComponent<combatManager>().attacker = temp.gameObject;
            gameManager.GetComponent<combatManager>().attackerDamage = damage;
        }
        else if (position == "defender")
        {
            gameManager.GetComponent<combatManager>().defender = temp.gameObject;
            gameManager.GetComponent<combatManager>().defenderDamage = damage;
        }
        else if (position == "onewayAttack")
        {
            // A one-way attack fixes the attacker's choice to "normal".
            gameManager.GetComponent<combatManager>().rangeAttack = true;
            gameManager.GetComponent<combatManager>().attacker = temp.gameObject;
            gameManager.GetComponent<combatManager>().attackerDamage = damage;
            gameManager.GetComponent<combatManager>().attackerChoice = "normal";
            
        }
        else if (position == "onewayDefend")
        {
            // A one-way defence is filled in and confirmed at once with the choice "counter", so
            // the defender gets no choice.
            gameManager.GetComponent<combatManager>().rangeAttack = true;
            gameManager.GetComponent<combatManager>().defender = temp.gameObject;
            gameManager.GetComponent<combatManager>().defenderDamage = damage;
            gameManager.GetComponent<combatManager>().defenderChoice = "counter";
            gameManager.GetComponent<combatManager>().defenderConfirm = true;
        }

    }
   
    [PunRPC]
    void damageNonUnit(int damagedUnit, int attacker, int damage)
    {
        PhotonView theDamaged = PhotonView.Find(damagedUnit);
        PhotonView theAttacker = PhotonView.Find(attacker);
        // guiManager used for the floating damage numbers, reached through the combatManager's
        // thisGUI object.
        PhotonView myCombatManger = theAttacker.GetComponent<unitDetails>().gameManager.GetComponent<combatManager>().thisGUI.GetComponent<PhotonView>(); //Assgignes this Clients combatManager GameObject
        int myDamage = damage;


        if (theAttacker.GetComponent<combatScript>().hot)
        {
            myDamage = Mathf.RoundToInt(damage * 1.5f);
        }
        theAttacker.GetComponentInChildren<Animator>().SetTrigger("startAttack");

        if (theDamaged.tag == "SiegeEngine")
        {
            // A unit in a siege tower fires from the capturePoint object whose x and z match the
            // attacker's position exactly. If none matches, the normal siege-engine handling below
            // runs instead.
            if (theAttacker.GetComponent<unitDetails>().occupyingSiegeTower)
            {
                theAttacker.GetComponent<unitDetails>().hasAttacked = true;
                GameObject tower;
                GameObject[] towers = GameObject.FindGameObjectsWithTag("capturePoint");

                foreach (GameObject thisTower in towers)
                {
                    if (thisTower.transform.position.x == theAttacker.transform.position.x)
                    {
                        if (thisTower.transform.position.z == theAttacker.transform.position.z)
                        {
                            MonoBehaviour.print("found the Tower!");
                            tower = thisTower;

                            StartCoroutine(tower.GetComponent<siegeTower>().simulateProjectile(theDamaged.transform));

                            Quaternion rotation = Quaternion.LookRotation(theDamaged.transform.position - theAttacker.transform.position, Vector3.up);
                            theAttacker.transform.rotation = rotation;

                            theDamaged.GetComponent<siegeMoveScript>().takeDamage(myDamage);
                            StartCoroutine(myCombatManger.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, theDamaged.gameObject, "damage", myDamage));


                            // Barbed engines hurt the attacker back: 15 if it has hot, otherwise
                            // 10.
                            if (theDamaged.GetComponent<siegeMoveScript>().barbed)
                            {
                                if (theAttacker.GetComponent<combatScript>().hot)
                                {
                                    theAttacker.GetComponent<unitDetails>().health -= 15;
                                    StartCoroutine(myCombatManger.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, theAttacker.gameObject, "damage", 15));
                                }
                                else
                                {
                                    theAttacker.GetComponent<unitDetails>().health -= 10;
                                    StartCoroutine(myCombatManger.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, theAttacker.gameObject, "damage", 10));
                                }
                            }

                            // This path returns early and skips the shared ending below.
                            // hasAttacked was already set above, moved is set here, and attacking
                            // is left unchanged.
                            theAttacker.GetComponent<unitMovement>().moved = true;
                            theAttacker.GetComponent<unitMovement>().selected = false;

                            return;
                        }
                    }
                }
            }

            // Ordinary units turn to face the engine directly before dealing damage.
            Quaternion rotation2 = Quaternion.LookRotation(theDamaged.transform.position - theAttacker.transform.position, Vector3.up);
            theAttacker.transform.rotation = rotation2;

            theDamaged.GetComponent<siegeMoveScript>().takeDamage(myDamage);
            StartCoroutine(myCombatManger.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, theDamaged.gameObject, "damage", myDamage));

            if (theDamaged.GetComponent<siegeMoveScript>().barbed)
            {
                if (theAttacker.GetComponent<combatScript>().hot)
                {
                    theAttacker.GetComponent<unitDetails>().health -= 15;
                    StartCoroutine(myCombatManger.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, theAttacker.gameObject, "damage", 15));
                }
                else
                {
                    theAttacker.GetComponent<unitDetails>().health -= 10;
                    StartCoroutine(myCombatManger.gameObject.GetComponent<guiManager>().showHealDamage(2.5f, theAttacker.gameObject, "damage", 10));
                }
            }
        }
        else if (theDamaged.tag == "Town")
        {
            // Facing a town compares the attacker's grid y against the town's world z, since grid
            // y is world z. Y is tested before x, as in runCombatMouseDown.
            if (theAttacker.GetComponent<unitMovement>().gridPosition.y > theDamaged.GetComponent<townScript>().transform.position.z)
            {
                theAttacker.transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else if (theAttacker.GetComponent<unitMovement>().gridPosition.y < theDamaged.GetComponent<townScript>().transform.position.z)
            {
                theAttacker.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else if (theAttacker.GetComponent<unitMovement>().gridPosition.x > theDamaged.GetComponent<townScript>().transform.position.x)
            {
                theAttacker.transform.rotation = Quaternion.Euler(0, 270, 0);
            }
            else if (theAttacker.GetComponent<unitMovement>().gridPosition.x < theDamaged.GetComponent<townScript>().transform.position.x)
            {
                theAttacker.transform.rotation = Quaternion.Euler(0, 90, 0);
            }
            theDamaged.GetComponent<townScript>().takeDamage(myDamage);
        }

        // hepAttack is spent in place of hasAttacked, so the unit can attack again. Either way it
        // counts as moved and leaves attacking mode, and the next Update then clears its
        // highlights.
        if (theAttacker.GetComponent<combatScript>().hepAttack)
        {
            theAttacker.GetComponent<combatScript>().hepAttack = false;
        }
        else
        {
            theAttacker.GetComponent<unitDetails>().hasAttacked = true;
        }

        theAttacker.GetComponent<unitMovement>().moved = true;
        theAttacker.GetComponent<unitDetails>().attacking = false;
        return;
    }
    
    /// <summary>
    /// Returns the active card whose name matches s and whose owner matches p. If none matches, it
    /// returns a new placeholder card named "null" instead of null, so callers can read its fields
    /// without a null check.
    /// </summary>
    card checkCard(string s, int p)
    {
        foreach (card thisCard in GameObject.Find("cardManager").GetComponent<cardManager>().activeCards)
        {
            if(thisCard.name == s && thisCard.owner == p)
            {
                return thisCard;
            }
        }

        return new card("null", "null", 0, 0, -1);
    }

}
