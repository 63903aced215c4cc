/*
 * Drives one side's morale meter: a slider that fills in tenths, a number label and hover
 * tooltips, all read from the scene's gameManagerScript. updateGUI folds the pending gained value
 * into morale and animates the slider. Each time morale reaches 10 it sweeps the bar full, starts
 * a card draw through cardManager when the local player holds the turn, sweeps back and subtracts
 * 10. Update mirrors the morale level into the label every frame. The mouse enter and exit
 * handlers create and remove a tooltip that FixedUpdate fills and keeps beside the cursor, and the
 * level coroutines play arrow and text effects pinned to a morale bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class moraleGUI : MonoBehaviour
{
    public gameManagerScript gameManager;

    /// <summary>
    /// Player number this meter belongs to; it is compared with gameManager.playerNo to choose
    /// between the my* and their* values.
    /// </summary>
    public int ownedBy;
    /// <summary>
    /// Pending morale, added to morale and cleared at the start of updateGUI.
    /// </summary>
    public int gained;
    /// <summary>
    /// Meter fill in tenths; updateGUI subtracts 10 for each full bar, handling up to two bars per
    /// call.
    /// </summary>
    public int morale;
    /// <summary>
    /// Copied each frame from gameManager's myMorale or theirMorale and shown in the text under
    /// child 3.
    /// </summary>
    public int powerLevel;
    /// <summary>
    /// Local x of the slider handle at morale 0 (minPos) and 10 (maxPos); values in between are
    /// placed linearly.
    /// </summary>
    public float minPos;
    public float maxPos;

    private float posX;
    /// <summary>
    /// Set by the enter handlers and cleared by the exit handlers; while either is true,
    /// FixedUpdate refreshes the tooltip.
    /// </summary>
    private bool mouseOverBlue;
    private bool mouseOverRed;
    private Vector3 mouseOverPos;
    private Vector3 originalPos;

    public GEAnim drawCardText;
    public GEAnim levelUpText;
    public GEAnim levelArrow;
    public GEAnim levelDownText;
    public GEAnim levelDownArrow;

    public GameObject cardDrawParticle;

    /// <summary>
    /// Most recent tooltip instance, shared by the blue and red handlers.
    /// </summary>
    private GameObject thisTooltip;
    private Vector3 screenPoint;
    private Vector3 tooltipPosition;
    public Sprite tooltipImage;
    public GameObject tooltip;

    // Use this for initialization
    void Start()
    {
        gameManager = GameObject.Find("gameManager").GetComponent<gameManagerScript>();
        morale = 0;
        // Start the slider handle, the first child of child 0, at the empty position.
        originalPos = new Vector3(minPos, 0, 0);
        transform.GetChild(0).GetChild(0).transform.localPosition = originalPos;
    }

    // Update is called once per frame
    void Update()
    {
        mouseOverPos = Input.mousePosition;

        // If the owner is the local player, show their own level; otherwise show the opponent's.
        if (gameManager.playerNo == ownedBy)
        {
            powerLevel = gameManager.myMorale;
        }
        else
        {
            powerLevel = gameManager.theirMorale;
        }

        transform.GetChild(3).transform.GetComponent<Text>().text = powerLevel.ToString();

    }

    public IEnumerator updateGUI()
    {
        // Fold the pending gain in once, so every branch below works on the total.
        if (gained != 0)
        {
            morale += gained;
            gained = 0;
        }

        float elapsedTime = 0;
        float moveTime = 0.6f;

        // A full bar means sweep to max, trigger the draw, sweep back and subtract 10.
        if (morale >= 10)
        {
            //move slider to max
            while (elapsedTime < moveTime)
            {
                // Lerp starts from the current position each frame with t = elapsed / 0.6, so the
                // handle covers a growing share of the remaining gap and slows into the target.
                transform.GetChild(0).GetChild(0).transform.localPosition = Vector3.Lerp(transform.GetChild(0).GetChild(0).transform.localPosition, new Vector3(maxPos, 0, 0), (elapsedTime / moveTime));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            //play text animation
            if(gameManager.playerNo == gameManager.playerTurn)
            {
                if (gameManager.playerNo == 1)
                {
                    StartCoroutine(showCardDraw(3.5f, GameObject.Find("moraleBlue"), 45, 95));
                }
                else
                {
                    StartCoroutine(showCardDraw(3.5f, GameObject.Find("moraleRed"), -45, 95));
                }
            }
            
            // Hold the full bar for a second before emptying it.
            yield return new WaitForSeconds(1f);

            //reset slider to 0 position
            elapsedTime = 0;
            while (elapsedTime < moveTime)
            {
                transform.GetChild(0).GetChild(0).transform.localPosition = Vector3.Lerp(transform.GetChild(0).GetChild(0).transform.localPosition, new Vector3(minPos, 0, 0), (elapsedTime / moveTime));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.3f);
            // Subtract only after the reset sweep; for example, morale 13 becomes 3.
            morale = morale - 10;

            // A second full bar, for example morale 24 that is now 14, repeats the sequence once
            // more.
            if (morale >= 10)
            {
                //move slider to max
                elapsedTime = 0;
                while (elapsedTime < moveTime)
                {
                    transform.GetChild(0).GetChild(0).transform.localPosition = Vector3.Lerp(transform.GetChild(0).GetChild(0).transform.localPosition, new Vector3(maxPos, 0, 0), (elapsedTime / moveTime));
                    elapsedTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                //play text animation
                if (gameManager.playerNo == gameManager.playerTurn)
                {
                    if (gameManager.playerNo == 1)
                    {
                        StartCoroutine(showCardDraw(3.5f, GameObject.Find("moraleBlue"), 45, 95));
                    }
                    else
                    {
                        StartCoroutine(showCardDraw(3.5f, GameObject.Find("moraleRed"), -45, 95));
                    }
                }

                yield return new WaitForSeconds(1f);

                //reset slider to 0 position
                elapsedTime = 0;
                while (elapsedTime < moveTime)
                {
                    transform.GetChild(0).GetChild(0).transform.localPosition = Vector3.Lerp(transform.GetChild(0).GetChild(0).transform.localPosition, new Vector3(minPos, 0, 0), (elapsedTime / moveTime));
                    elapsedTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                yield return new WaitForSeconds(0.3f);
                morale = morale - 10;
                // Remainder position: with minPos -100, maxPos 100 and morale 4, posX = 4 * 200 /
                // 10 - 100 = -20.
                posX = morale * (maxPos - minPos) / 10 + minPos;

                elapsedTime = 0;
                // Partial moves use a slower 1.3 s sweep.
                moveTime = 1.3f;
                while (elapsedTime < moveTime)
                {
                    transform.GetChild(0).GetChild(0).transform.localPosition = Vector3.Lerp(transform.GetChild(0).GetChild(0).transform.localPosition, new Vector3(posX, 0, 0), (elapsedTime / moveTime));
                    elapsedTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                posX = morale * (maxPos - minPos) / 10 + minPos;

                elapsedTime = 0;
                moveTime = 1.3f;
                while (elapsedTime < moveTime)
                {
                    transform.GetChild(0).GetChild(0).transform.localPosition = Vector3.Lerp(transform.GetChild(0).GetChild(0).transform.localPosition, new Vector3(posX, 0, 0), (elapsedTime / moveTime));
                    elapsedTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        else
        {
            // No overflow, so move straight to the proportional position.
            posX = morale * (maxPos - minPos) / 10 + minPos;

            elapsedTime = 0;
            moveTime = 1.3f;
            while (elapsedTime < moveTime)
            {
                transform.GetChild(0).GetChild(0).transform.localPosition = Vector3.Lerp(transform.GetChild(0).GetChild(0).transform.localPosition, new Vector3(posX, 0, 0), (elapsedTime / moveTime));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
    }


    void FixedUpdate()
    {
        mouseOverPos = Input.mousePosition;

        screenPoint = Input.mousePosition;
        // Blue bar: player 1 sees their own values, and any other player sees the opponent's.
        if (mouseOverBlue)
        {
            // Texts go into tooltip children 2 and 3, which the enter handlers activate. Per-turn
            // gain is 1 + 3 × morale level + bonus; for example, level 2 with bonus 1 shows +8 /
            // turn.
            if(gameManager.playerNo == 1)
            {
                //powerLevel
                thisTooltip.transform.GetChild(2).GetComponent<Text>().text = gameManager.myMoraleMeter.ToString() + "/10 Morale";

                //powerGain
                thisTooltip.transform.GetChild(3).GetComponent<Text>().text = "+" + (1 + gameManager.myMorale * 3 + gameManager.myBonusMorale).ToString() + " / turn";

                // Place the tooltip 55 px right of and 50 px above the cursor; z 3 sets how far in
                // front of the camera ScreenToWorldPoint puts it.
                tooltipPosition = new Vector3(screenPoint.x + 55, screenPoint.y + 50, 3);
            }
            else
            {
                //powerLevel
                thisTooltip.transform.GetChild(2).GetComponent<Text>().text = gameManager.theirMoraleMeter.ToString() + "/10 Morale";

                //powerGain
                thisTooltip.transform.GetChild(3).GetComponent<Text>().text = "+" + (1 + gameManager.theirMorale * 3 + gameManager.theirBonusMorale).ToString() + " / turn";

                tooltipPosition = new Vector3(screenPoint.x + 55, screenPoint.y + 50, 3);
            }

            thisTooltip.transform.position = Camera.main.ScreenToWorldPoint(tooltipPosition);
        }
        if (mouseOverRed)
        {
            // Red bar mirrors the blue logic for player 2, with the tooltip placed 55 px left of
            // the cursor.
            if (gameManager.playerNo == 2)
            {
                //powerLevel
                thisTooltip.transform.GetChild(2).GetComponent<Text>().text = gameManager.myMoraleMeter.ToString() + "/10 Morale";
                //powerGain
                thisTooltip.transform.GetChild(3).GetComponent<Text>().text = "+" + (1 + gameManager.myMorale * 3 + gameManager.myBonusMorale).ToString() + " / turn";
                tooltipPosition = new Vector3(screenPoint.x - 55, screenPoint.y + 50, 3);
            }
            else
            {
                //powerLevel
                thisTooltip.transform.GetChild(2).GetComponent<Text>().text = gameManager.theirMoraleMeter.ToString() + "/10 Morale";
                //powerGain
                thisTooltip.transform.GetChild(3).GetComponent<Text>().text = "+" + (1 + gameManager.theirMorale * 3 + gameManager.theirBonusMorale).ToString() + " / turn";
                tooltipPosition = new Vector3(screenPoint.x - 55, screenPoint.y + 50, 3);
            }

            thisTooltip.transform.position = Camera.main.ScreenToWorldPoint(tooltipPosition);
        }
    }

    public void mouseEnterBlue()
    {
        // A fresh tooltip is made for each hover, and its reference replaces any earlier one held
        // in thisTooltip.
        thisTooltip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
        thisTooltip.transform.GetChild(2).gameObject.SetActive(true);
        thisTooltip.transform.GetChild(3).gameObject.SetActive(true);
        thisTooltip.transform.GetComponent<Image>().sprite = tooltipImage;
        // With worldPositionStays false, the prefab keeps its local layout under the canvas.
        thisTooltip.transform.SetParent(GameObject.Find("tooltipCanvas").transform, false);
        thisTooltip.GetComponent<GEAnim>().MoveIn(eGUIMove.Self);
        mouseOverBlue = true;

    }
    public void mouseExitBlue()
    {
        thisTooltip.GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
        // The one-second delay lets the move-out animation play before the object is removed.
        Destroy(thisTooltip, 1.0f);
        mouseOverBlue = false;
    }
    public void mouseEnterRed()
    {

        thisTooltip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
        thisTooltip.transform.GetChild(2).gameObject.SetActive(true);
        thisTooltip.transform.GetChild(3).gameObject.SetActive(true);
        thisTooltip.transform.GetComponent<Image>().sprite = tooltipImage;
        thisTooltip.transform.SetParent(GameObject.Find("tooltipCanvas").transform, false);
        thisTooltip.GetComponent<GEAnim>().MoveIn(eGUIMove.Self);
        mouseOverRed = true;
    }
    public void mouseExitRed()
    {
        thisTooltip.GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
        Destroy(thisTooltip, 1.0f);
        mouseOverRed = false;
    }
    /// <summary>
    /// Starts the card draw on cardManager, then pins drawCardText to child 1 of the given bar at
    /// the given offsets. It shows the text, plays its particle effect 0.2 s later and hides it
    /// after duration seconds.
    /// </summary>
    IEnumerator showCardDraw(float duration, GameObject moraleBar, int xOff, int yOff)
    {
        //call coroutine to actually draw card
         StartCoroutine(GameObject.Find("cardManager").GetComponent<cardManager>().drawCardv2());

        //move in morale text
        drawCardText.GetComponent<followObject>().worldAttach = true;
        drawCardText.GetComponent<followObject>().targetAttachment = moraleBar.transform.GetChild(1).gameObject;
        drawCardText.GetComponent<followObject>().xOffset = xOff;
        drawCardText.GetComponent<followObject>().yOffset = yOff;
        drawCardText.MoveIn(eGUIMove.SelfAndChildren);
        yield return new WaitForSeconds(0.2f);
        drawCardText.transform.GetChild(1).GetComponent<ParticleSystem>().Play();

        yield return new WaitForSeconds(duration);
        drawCardText.MoveOut(eGUIMove.SelfAndChildren);
    }

    /// <summary>
    /// Pins the level-up text to child 1 of the bar, places the arrow over that child and shows
    /// both for duration seconds.
    /// </summary>
    public IEnumerator levelupText(float duration, GameObject moraleBar, int xOff, int yOff)
    {
        //move in rank text
        levelUpText.GetComponent<followObject>().worldAttach = true;
        levelUpText.GetComponent<followObject>().targetAttachment = moraleBar.transform.GetChild(1).gameObject;
        levelUpText.GetComponent<followObject>().xOffset = xOff;
        levelUpText.GetComponent<followObject>().yOffset = yOff;

        // Converting world to screen and back to world at depth 3 puts the arrow in front of the
        // camera, over the bar's child.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(moraleBar.transform.GetChild(1).transform.position);
        Vector3 thisPos = new Vector3(screenPoint.x, screenPoint.y, 3);
        levelArrow.transform.position = Camera.main.ScreenToWorldPoint(thisPos);

        levelUpText.MoveIn(eGUIMove.SelfAndChildren);
        levelArrow.MoveIn(eGUIMove.SelfAndChildren);
        levelArrow.GetComponent<Animation>().Play();

        yield return new WaitForSeconds(duration);
        levelUpText.MoveOut(eGUIMove.SelfAndChildren);
        levelArrow.MoveOut(eGUIMove.SelfAndChildren);


    }

    /// <summary>
    /// Same sequence as levelupText, using the level-down text and arrow.
    /// </summary>
    public IEnumerator leveldownText(float duration, GameObject moraleBar, int xOff, int yOff)
    {
        //move in rank text
        levelDownText.GetComponent<followObject>().worldAttach = true;
        levelDownText.GetComponent<followObject>().targetAttachment = moraleBar.transform.GetChild(1).gameObject;
        levelDownText.GetComponent<followObject>().xOffset = xOff;
        levelDownText.GetComponent<followObject>().yOffset = yOff;

        Vector3 screenPoint = Camera.main.WorldToScreenPoint(moraleBar.transform.GetChild(1).transform.position);
        Vector3 thisPos = new Vector3(screenPoint.x, screenPoint.y, 3);
        levelDownArrow.transform.position = Camera.main.ScreenToWorldPoint(thisPos);

        levelDownText.MoveIn(eGUIMove.SelfAndChildren);
        levelDownArrow.MoveIn(eGUIMove.SelfAndChildren);
        levelDownArrow.GetComponent<Animation>().Play();

        yield return new WaitForSeconds(duration);
        levelDownText.MoveOut(eGUIMove.SelfAndChildren);
        levelDownArrow.MoveOut(eGUIMove.SelfAndChildren);
    }
}
