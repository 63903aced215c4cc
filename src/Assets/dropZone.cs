/*
 * Accepts cards dropped on this object. A dropped object tagged "card" whose draggable marks it
 * playable is animated out, flagged to destroy itself 0.6 seconds later, and then activated
 * through its cardScript.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class dropZone : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDropHandler {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
       

    }

     public void OnDrop(PointerEventData eventData)
     {
        if (eventData.pointerDrag.tag == "card" && eventData.pointerDrag.GetComponent<draggable>().isPlayable)
        {
            eventData.pointerDrag.GetComponent<GEAnim>().MoveOut(eGUIMove.Self);
            // Time.time plus 0.6 gives the draggable an absolute deadline for its self-destruct.
            eventData.pointerDrag.GetComponent<draggable>().destructTimer = Time.time + 0.6f;
            eventData.pointerDrag.GetComponent<draggable>().selfDestruct = true;

            eventData.pointerDrag.GetComponent<cardScript>().activateCard( );
        }
     }
}
