/*
 * Shows one-off tutorial tooltips during a match, each an instance of the tooltip prefab parented
 * to the scene's Canvas, given an event-specific sprite and told by its followObject component
 * which world object or fixed point to track. Awake reads the saved on/off setting and the
 * starting turn count. Update, while tips are enabled, refreshes the Canvas reference and raises
 * the full_hand, turn_2 and turn_3 events itself, while the other events arrive through calls to
 * markEvent. markEvent is a coroutine, so it must be started with StartCoroutine. Which tip
 * appears, and where, depends on gameManager.playerNo.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Must sit on the same GameObject as gameManagerScript, because Awake fetches it with GetComponent
/// and Awake and nearly every branch of markEvent read its playerNo.
/// </summary>
public class tooltipManager : MonoBehaviour {

    /// <summary>
    /// Prefab cloned for every tip; markEvent expects it to carry an Image, a followObject and a
    /// GEAnim, and the morale and death tips also toggle the Images on children 1 to 3.
    /// </summary>
    public GameObject tooltip;

    /// <summary>
    /// Sprites assigned in the Inspector; each markEvent branch picks one, and several are used by
    /// both players' branches.
    /// </summary>
    public Sprite protectSiege;
    public Sprite destroySiege;
    public Sprite capturePoint;
    public Sprite defendGenerator;
    public Sprite threeMorale;
    public Sprite tenMorale;
    public Sprite levelDown;
    public Sprite enemyPoint;
    public Sprite deathImage;
    public Sprite respawnImage;
    public Sprite cannonTower;
    public Sprite siegeTower;
    public Sprite handIsFull;
    public Sprite cardWasBurnt;

    /// <summary>
    /// Awake seeds it to 1 for player 1 and 0 otherwise; nothing here increments it, and Update
    /// only reacts when it equals 2 or 3.
    /// </summary>
    public int turnNo;

    /// <summary>
    /// Assigned only in Update, and only while tips are enabled; markEvent parents every tip to it,
    /// so an Update must have run with tips on before the first markEvent call.
    /// </summary>
    GameObject canvas;
    gameManagerScript gameManager;
    cardManager cardManagerScript;

    /// <summary>
    /// One-shot guards, one per event; nothing here clears them, so once set they stay set for the
    /// life of this component.
    /// </summary>
    bool startGame;
    bool moraleGain;
    bool pointTaken;
    bool pointLost;
    bool turn2;
    bool turn3;
    public bool death;
    public bool respawn;
    bool cannon;
    bool workshop;
    bool fullHand;
    bool cardBurnt;

    /// <summary>
    /// Gates Update's automatic events and all of markEvent; when false, markEvent ends at once
    /// without showing anything.
    /// </summary>
    public bool tooltipsEnabled;

    // Use this for initialization
    void Awake() {
        gameManager = GetComponent<gameManagerScript>();
        // PlayerPrefs.GetInt returns 0 for a missing key, so tips default to on: only a stored 123
        // turns them off, while 142 or any other value leaves them on.
        if(PlayerPrefs.GetInt("toggleTips") == 142) {
            tooltipsEnabled = true;
        }else if(PlayerPrefs.GetInt("toggleTips") == 123) {
            tooltipsEnabled = false;
        }else {
            tooltipsEnabled = true;
        }

        if(gameManager.playerNo == 1) {
            turnNo = 1;
        }else {
            turnNo = 0;
        }
    }

    // Update is called once per frame
    void Update() {
        if(tooltipsEnabled) {
            // Looked up by name every frame, so a Canvas that has been replaced is picked up on
            // the next frame.
            canvas = GameObject.Find("Canvas");
            // The hand check runs only in the scene at build index 1, where an object named
            // cardManager is expected; Application.loadedLevel is the legacy build-index API.
            if(Application.loadedLevel == 1) {
                    cardManagerScript = GameObject.Find("cardManager").GetComponent<cardManager>();
                    // Fires when handSize equals handLimit exactly; a hand that goes past the
                    // limit without equalling it does not trigger, and because fullHand is never
                    // reset, later full hands show nothing.
                    if(cardManagerScript.handSize == cardManagerScript.handLimit && !fullHand) {
                        StartCoroutine(markEvent("full_hand", null));
                        fullHand = true;
                    }
                
            }
            // The turn2 and turn3 flags keep these from repeating, since the turn_2 and turn_3
            // branches of markEvent have no guard of their own.
            if(turnNo == 2 && !turn2) {
                StartCoroutine(markEvent("turn_2", null));
                turn2 = true;
            }

            if(turnNo == 3 && !turn3) {
                StartCoroutine(markEvent("turn_3", null));
                turn3 = true;
            }
        }

    }

    /// <summary>
    /// Flips only the in-memory flag and does not write PlayerPrefs, so Awake on the next load
    /// still reads the stored value.
    /// </summary>
    public void toggleTips() {
        tooltipsEnabled = !tooltipsEnabled;
    }

    /// <summary>
    /// target is the object the tip follows for gain_morale, point_taken, death, respawn,
    /// cannon_tower and workshop_tower; the other events find their anchor by tag or name or use a
    /// fixed point, so Update passes null. Each branch instantiates the prefab, sets its sprite,
    /// parents it to canvas with worldPositionStays false, configures followObject, waits, and then
    /// calls GEAnim.MoveIn so the tip animates into view after the delay.
    /// </summary>
    public IEnumerator markEvent(string theEvent, GameObject target) {
        if (tooltipsEnabled) {
            // start_game and turn_2 are independent ifs and the else-if chain starts at turn_3;
            // this is harmless because theEvent matches at most one string.
            if (theEvent == "start_game" && !startGame) {

                if (gameManager.playerNo == 1) {

                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = protectSiege;
                    thisTip.transform.SetParent(canvas.transform, false);
                    // As the first child of the Canvas, the tip is drawn beneath UI elements that
                    // come later in the hierarchy.
                    thisTip.transform.SetAsFirstSibling();
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    // FindWithTag returns an active object tagged SiegeEngine, or null if there is
                    // none, in which case followObject gets no target.
                    thisTip.GetComponent<followObject>().targetAttachment = GameObject.FindWithTag("SiegeEngine");
                    thisTip.GetComponent<followObject>().yOffset = 130;
                    // The tip exists from the moment it is instantiated but only animates in after
                    // one second.
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);

                } else {
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = destroySiege;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.transform.SetAsFirstSibling();
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = GameObject.FindWithTag("SiegeEngine");
                    thisTip.GetComponent<followObject>().yOffset = 130;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
                // Set only after the wait, once the tip has been created.
                startGame = true;
            }
            if (theEvent == "turn_2") {
                if (gameManager.playerNo == 1) {
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = capturePoint;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.transform.SetAsFirstSibling();
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().staticAttach = true;
                    // staticAttach pins the tip to a fixed world point instead of an object; the
                    // players get different points, (6, 0.03, 7) for player 1 and (9, 0.03, 15)
                    // otherwise.
                    thisTip.GetComponent<followObject>().staticPoint = new Vector3(6,0.03f,7);
                    thisTip.GetComponent<followObject>().yOffset = 135;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                } else {
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = capturePoint;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.transform.SetAsFirstSibling();
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().staticAttach = true;
                    thisTip.GetComponent<followObject>().staticPoint = new Vector3(9, 0.03f, 15);
                    thisTip.GetComponent<followObject>().yOffset = 135;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
            }

            if (theEvent == "turn_3") {
                // Player 1 gets no turn-3 tip; only other players see defendGenerator.
                if (gameManager.playerNo == 1) {
                } else {
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = defendGenerator;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.transform.SetAsFirstSibling();
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().staticAttach = true;
                    thisTip.GetComponent<followObject>().staticPoint = new Vector3(11, 1, 5);
                    thisTip.GetComponent<followObject>().yOffset = 130;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
            } else
            if (theEvent == "gain_morale" && !moraleGain) {
                if (gameManager.playerNo == 1) {
                    // Set before the first yield, so a repeat call during the waits finds the
                    // guard already set; the assignment after the branch sets it again.
                    moraleGain = true;
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = threeMorale;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.transform.SetAsFirstSibling();
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().yOffset = 130;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);

                    yield return new WaitForSeconds(1.0f);
                    GameObject thisTip1 = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip1.GetComponent<UnityEngine.UI.Image>().sprite = tenMorale;
                    // Swaps which child Image is visible: child 2 is hidden and child 3 shown
                    // here, while the other player's branch shows child 1; GetChild throws if the
                    // prefab has fewer children.
                    thisTip1.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().enabled = false;
                    thisTip1.transform.GetChild(3).GetComponent<UnityEngine.UI.Image>().enabled = true;
                    thisTip1.transform.SetParent(canvas.transform, false);
                    thisTip1.GetComponent<followObject>().toolTipFollow = true;
                    thisTip1.GetComponent<followObject>().worldAttach = true;
                    thisTip1.GetComponent<followObject>().targetAttachment = GameObject.Find("moraleBlue");
                    // The horizontal offset mirrors between players, +130 from moraleBlue here and
                    // -130 from moraleRed below; with no SetAsFirstSibling, this tip stays the
                    // last child of the Canvas.
                    thisTip1.GetComponent<followObject>().xOffset = 130;
                    thisTip1.GetComponent<followObject>().yOffset = 60;
                    yield return new WaitForSeconds(1.0f);
                    thisTip1.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                } else {
                    moraleGain = true;
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = threeMorale;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.transform.SetAsFirstSibling();
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().yOffset = 130;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);

                    yield return new WaitForSeconds(1.0f);
                    GameObject thisTip1 = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip1.GetComponent<UnityEngine.UI.Image>().sprite = tenMorale;
                    thisTip1.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().enabled = false;
                    thisTip1.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().enabled = true;
                    thisTip1.transform.SetParent(canvas.transform, false);
                    thisTip1.GetComponent<followObject>().toolTipFollow = true;
                    thisTip1.GetComponent<followObject>().worldAttach = true;
                    thisTip1.GetComponent<followObject>().targetAttachment = GameObject.Find("moraleRed");
                    thisTip1.GetComponent<followObject>().xOffset = -130;
                    thisTip1.GetComponent<followObject>().yOffset = 60;
                    yield return new WaitForSeconds(1.0f);
                    thisTip1.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
                moraleGain = true;
            } else
            if (theEvent == "point_taken" && !pointTaken) {
                if (gameManager.playerNo == 1) {
                    pointTaken = true;
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = enemyPoint;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().yOffset = 165;
                    yield return new WaitForSeconds(2.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                } else {
                    pointTaken = true;
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = enemyPoint;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().yOffset = 165;
                    yield return new WaitForSeconds(2.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
                pointTaken = true;
            } else
            if (theEvent == "point_lost" && !pointLost) {
                if (gameManager.playerNo == 1) {
                    pointLost = true;
                    GameObject thisTip1 = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip1.GetComponent<UnityEngine.UI.Image>().sprite = levelDown;
                    thisTip1.transform.SetParent(canvas.transform, false);
                    thisTip1.GetComponent<followObject>().toolTipFollow = true;
                    thisTip1.GetComponent<followObject>().worldAttach = true;
                    thisTip1.GetComponent<followObject>().targetAttachment = GameObject.Find("moraleBlue");
                    thisTip1.GetComponent<followObject>().xOffset = 160;
                    thisTip1.GetComponent<followObject>().yOffset = 150;
                    yield return new WaitForSeconds(1.0f);
                    thisTip1.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                } else {
                    pointLost = true;
                    GameObject thisTip1 = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip1.GetComponent<UnityEngine.UI.Image>().sprite = levelDown;
                    thisTip1.transform.SetParent(canvas.transform, false);
                    thisTip1.GetComponent<followObject>().toolTipFollow = true;
                    thisTip1.GetComponent<followObject>().worldAttach = true;
                    thisTip1.GetComponent<followObject>().targetAttachment = GameObject.Find("moraleRed");
                    thisTip1.GetComponent<followObject>().xOffset = -140;
                    thisTip1.GetComponent<followObject>().yOffset = 140;
                    yield return new WaitForSeconds(1.0f);
                    thisTip1.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
                pointLost = true;
            } else
            if (theEvent == "death") {
                if (gameManager.playerNo == 1) {
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = deathImage;
                    thisTip.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().enabled = false;
                    thisTip.transform.GetChild(3).GetComponent<UnityEngine.UI.Image>().enabled = true;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().xOffset = 155;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                } else {
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = deathImage;
                    thisTip.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().enabled = false;
                    thisTip.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().enabled = true;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().xOffset = -155;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
            } else
            if (theEvent == "respawn") {
                if (gameManager.playerNo == 1) {
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = respawnImage;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().yOffset = 135;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                } else {
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = respawnImage;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().yOffset = 135;
                    yield return new WaitForSeconds(1.0f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
            } else
            if (theEvent == "cannon_tower" && !cannon) {
                if (gameManager.playerNo == 1) {
                    cannon = true;
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = cannonTower;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().yOffset = 165;
                    // Tower tips wait only half a second.
                    yield return new WaitForSeconds(0.5f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
                cannon = true;
            } else
            if (theEvent == "workshop_tower" && !workshop) {
                if (gameManager.playerNo == 2) {
                    workshop = true;
                    GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                    thisTip.GetComponent<UnityEngine.UI.Image>().sprite = siegeTower;
                    thisTip.transform.SetParent(canvas.transform, false);
                    thisTip.GetComponent<followObject>().toolTipFollow = true;
                    thisTip.GetComponent<followObject>().worldAttach = true;
                    thisTip.GetComponent<followObject>().targetAttachment = target;
                    thisTip.GetComponent<followObject>().yOffset = 165;
                    yield return new WaitForSeconds(0.5f);
                    thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
                }
                workshop = true;
            } else if(theEvent == "full_hand"){
                GameObject thisTip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
                thisTip.GetComponent<UnityEngine.UI.Image>().sprite = handIsFull;
                thisTip.transform.SetParent(canvas.transform, false);
                thisTip.GetComponent<followObject>().toolTipFollow = true;
                thisTip.GetComponent<followObject>().worldAttach = true;
                thisTip.GetComponent<followObject>().targetAttachment = GameObject.Find("handPanel");
                thisTip.GetComponent<followObject>().yOffset = 280;
                yield return new WaitForSeconds(0.5f);
                thisTip.GetComponent<GEAnim>().MoveIn(eGUIMove.SelfAndChildren);
            }
        }
    }
}
