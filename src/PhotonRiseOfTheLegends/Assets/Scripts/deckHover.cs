using UnityEngine;
using UnityEngine.UI;

public class deckHover : MonoBehaviour
{
    // myDeck's number, doesn't apply to only deck with empty playerNo
    public int playerNo;

    //  Holds the tooltip GameObject to be instantiated
    public GameObject tooltip;

    //Holds the spirit for deck images, name misleading
    public Sprite legendImage;
    public Sprite fairyImage;

    // manager with access to the deck cards
    private cardManager theManager;
    private gameManagerScript gameManager;

    //  Bool indicating if the mouse is over the object
    private bool mouseOver;

    //  Used to showing Hover and determing where current mouse positions is, for hovering
    private Vector3 mouseOverPos;

    // last minute action placement of prefab
    private GameObject thisTooltip;

    //  Used to showing Hover and determing where current mouse positions is, for hovering
    private Vector3 screenPoint;
    private Vector3 tooltipPosition;

    private void Start()
    {
        mouseOver = false;
    }

    void Update()
    {
        theManager = GameObject.Find("cardManager").GetComponent<cardManager>();
        gameManager = GameObject.Find("gameManager").GetComponent<gameManagerScript>();
    }

    void FixedUpdate()
    {
        mouseOverPos = Input.mousePosition;
        if (mouseOver && playerNo == gameManager.playerNo)
        {
            screenPoint = Input.mousePosition;
            if (playerNo == 1)
            {
                thisTooltip.transform.GetChild(0).GetComponent<Text>().text = theManager.deck.Count.ToString();
                tooltipPosition = new Vector3(screenPoint.x + 55.0f, screenPoint.y + 50.0f, 3.0f);
            }
            else
            {
                thisTooltip.transform.GetChild(0).GetComponent<Text>().text = theManager.deck.Count.ToString();
                tooltipPosition = new Vector3(screenPoint.x - 55.0f, screenPoint.y + 50.0f, 3.0f);

            }
            thisTooltip.transform.position = Camera.main.ScreenToWorldPoint(tooltipPosition);
        }
    }
    //Grabs the current mouse position and tells the object that the mouse is over it to help with hovering, makes sure the current player only sees a tip for their own deck
    public void mouseEnter()
    {
        if(playerNo == gameManager.playerNo)
        {
            thisTooltip = Instantiate(tooltip, transform.position, Quaternion.identity) as GameObject;
            thisTooltip.transform.GetChild(0).gameObject.SetActive(true);
            thisTooltip.transform.GetChild(1).gameObject.SetActive(true);
            thisTooltip.transform.GetChild(0).GetComponent<Text>().text = theManager.deck.Count.ToString();
            if(playerNo == 1)
            {
                thisTooltip.transform.GetComponent<Image>().sprite = legendImage;
            }
            else
            {
                thisTooltip.transform.GetComponent<Image>().sprite = fairyImage;
            }
            thisTooltip.transform.SetParent(GameObject.Find("tooltipCanvas").transform, false);
            thisTooltip.GetComponent<GEAnim>().MoveIn(eGUIMove.Self);
            mouseOver = true;
        }
    }

    //Destroys the tooltip when the objet is no longer selected, makes sure the current player only sees a tip for their own deck
    public void mouseExit()
    {
        if (playerNo == gameManager.playerNo)
        {
            thisTooltip.GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
            Destroy(thisTooltip, 1.0f);
            mouseOver = false;
        }
    }
}
