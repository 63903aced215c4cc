/*
 * Shows a hover tooltip: mouseEnter clones tooltipObject onto the Canvas with this object's
 * sprite, FixedUpdate keeps it near the cursor while mouseOver is true, and mouseExit animates it
 * out and destroys it.
 */
using UnityEngine;

public class tooltipScript : MonoBehaviour {

    public bool mouseOver;
    public GameObject tooltipObject;
    public string title, text;
    public Sprite image;
    Vector2 pos;
    GameObject thisTooltip;
    Vector3 screenPoint;
    Vector3 tooltipPosition;
	// Use this for initialization
	void Start () {
        mouseOver = false;
	}

    void FixedUpdate() {
        if(mouseOver) {
            screenPoint = Input.mousePosition;
            // Offset 85 up and right of the cursor, at depth 3 from the camera for
            // ScreenToWorldPoint.
            tooltipPosition = new Vector3(screenPoint.x + 85, screenPoint.y + 85, 3);
            thisTooltip.transform.position = Camera.main.ScreenToWorldPoint(tooltipPosition);
        }
    }
    public void mouseEnter() {

        thisTooltip = Instantiate(tooltipObject, transform.position, Quaternion.identity) as GameObject;
        thisTooltip.transform.GetComponent<UnityEngine.UI.Image>().sprite = image;
        thisTooltip.transform.SetParent(GameObject.Find("Canvas").transform, false);
        thisTooltip.GetComponent<GEAnim>().MoveIn(eGUIMove.Self);
        mouseOver = true;
    }

    public void mouseExit() {
        thisTooltip.GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
        Destroy(thisTooltip, 1.0f);
        mouseOver = false;
    }
}
