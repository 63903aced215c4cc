using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler,IPointerEnterHandler, IPointerExitHandler {

    public gameManagerScript managerScript;
    // Replaces the card graphical information while being worked with in managment view
    private GameObject placeholder;
    // Where the card returns to if the drag doesn't finish
    public Transform parentToReturnTo;

    // For 3D card movement
    public GameObject theCamera;
    //snapping back to camera every fraction of a second replicating forced rotation during holding
    private Quaternion startRot = Quaternion.Euler(0,0,0);

    //speed of the snapping back
    private float speed = 5;

    public bool selfDestruct;
    public float destructTimer;
    public GameObject destroyParticle;

    public void Start()
    {
        managerScript = GameObject.Find("gameManager").GetComponent<gameManagerScript>();
        theCamera = GameObject.Find("Main Camera");
        startRot = theCamera.transform.rotation;
    }

    void Update()
    {
        startRot = theCamera.transform.rotation;
        transform.rotation = Quaternion.Slerp(transform.rotation, startRot, speed * Time.deltaTime);

        if (Time.time > destructTimer && selfDestruct)
        {
            Destroy(placeholder);
            GameObject effect = Instantiate(destroyParticle, transform.position, Quaternion.identity) as GameObject;
            Destroy(gameObject);
        }
    }

    //Additional checks to determine if user may interact
    public bool isPlayable = true;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // blocks raycasts on the gameBoard until the card is on the board, necesasry for gameBoard's onclick event
        GameObject.Find("gameBoard").GetComponent<CanvasGroup>().blocksRaycasts = true;
        // Blocks raycasts to parentToReturnTo and the Board
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        placeholder = new GameObject();
        placeholder.transform.SetParent(this.transform.parent);
        LayoutElement le = placeholder.AddComponent<LayoutElement>();
        le.preferredWidth = this.GetComponent<LayoutElement>().preferredWidth;
        le.preferredHeight = this.GetComponent<LayoutElement>().preferredHeight;
        le.flexibleHeight = 0;
        le.flexibleWidth = 0;
        placeholder.transform.SetSiblingIndex(this.transform.GetSiblingIndex());

        parentToReturnTo = this.transform.parent;
        this.transform.SetParent(this.transform.parent.parent);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 pointOnScreen = new Vector3(eventData.position.x, eventData.position.y, 2.0f);
        pointOnScreen.z = 2.0f;

        this.transform.position = Camera.main.ScreenToWorldPoint(pointOnScreen);
        float h = 5 * Input.GetAxis("Mouse Y");
        float v = 5 * Input.GetAxis("Mouse X");

        if (320 < this.transform.localEulerAngles.y || this.transform.localEulerAngles.y < 40)
        {
            if (v > 0)
            {
                this.transform.Rotate(0, -v, 0);
            }
        }

        if (320 < this.transform.localEulerAngles.y || this.transform.localEulerAngles.y < 40)
        {
            if (v < 0)
            {
                this.transform.Rotate(0, -v, 0);
            }
        }

        if (320 < this.transform.localEulerAngles.x || this.transform.localEulerAngles.x < 40)
        {
            if (h > 0)
            {
                this.transform.Rotate(h, 0, 0);
            }
        }

        if (320 < this.transform.localEulerAngles.x || this.transform.localEulerAngles.x < 40)
        {
            if (h < 0)
            {
                this.transform.Rotate(h, 0, 0);
            }
        }

        int newSiblingIdx = parentToReturnTo.childCount;

        for (int i = 0; i < parentToReturnTo.childCount; i++)
        {
            if(this.transform.position.x < parentToReturnTo.GetChild(i).position.x)
            {
                newSiblingIdx = i;
                if (placeholder.transform.GetSiblingIndex() < newSiblingIdx)
                {
                    newSiblingIdx--;
                }
                break;
            }
        }
        
        placeholder.transform.SetSiblingIndex(newSiblingIdx);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject.Find("gameBoard").GetComponent<CanvasGroup>().blocksRaycasts = false;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        
        if(selfDestruct)
        {     
        }
        else
        {
            //make prefab child of hand area parentToReturnTo = this.transform.parent
            this.transform.SetParent(parentToReturnTo);
            //Maintain position in the hand position
            this.transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
            //destroys placeholder, no longer needed
            Destroy(placeholder);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
