/*
 * Moves this object to track a target each frame. The target is either a world object or a fixed
 * world point, projected into screen space, shifted by pixel offsets and placed back into the
 * world three units from the main camera; otherwise the position is copied straight from the
 * target. Update does this for ordinary followers and FixedUpdate for tooltip followers, so only
 * one of the two acts for a given setting.
 */
using UnityEngine;

public class followObject : MonoBehaviour {
    public int xOffset;
    public int yOffset;
    public GameObject targetAttachment;
    public Vector3 staticPoint;
    public bool staticAttach;
    public bool worldAttach;

    
    Vector3 screenPoint;
    Vector3 thisPos;
    public bool toolTipFollow;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (targetAttachment != null && toolTipFollow == false)
        {
            // worldAttach takes precedence over staticAttach when both are set.
            if (worldAttach)
            {
                screenPoint = Camera.main.WorldToScreenPoint(targetAttachment.transform.position);
                // Screen x and y take the pixel offsets, and the z of 3 is the distance from the
                // camera at which ScreenToWorldPoint places the result.
                thisPos = new Vector3(screenPoint.x + xOffset, screenPoint.y + yOffset, 3);
                transform.position = Camera.main.ScreenToWorldPoint(thisPos);
            }
            else if (staticAttach)
            {
                screenPoint = Camera.main.WorldToScreenPoint(staticPoint);
                thisPos = new Vector3(screenPoint.x + xOffset, screenPoint.y + yOffset, 3);
                transform.position = Camera.main.ScreenToWorldPoint(thisPos);
            }
            else
            {
                transform.position = targetAttachment.transform.position;
            }
        }
    }   

    void FixedUpdate()
    {
        if (toolTipFollow)
        {
            if (worldAttach)
            {
                screenPoint = Camera.main.WorldToScreenPoint(targetAttachment.transform.position);
                thisPos = new Vector3(screenPoint.x + xOffset, screenPoint.y + yOffset, 3);
                transform.position = Camera.main.ScreenToWorldPoint(thisPos);
            }
            else if (staticAttach)
            {
                screenPoint = Camera.main.WorldToScreenPoint(staticPoint);
                thisPos = new Vector3(screenPoint.x + xOffset, screenPoint.y + yOffset, 3);
                transform.position = Camera.main.ScreenToWorldPoint(thisPos);
            }
            else
            {
                transform.position = targetAttachment.transform.position;
            }
        }
    }
}
