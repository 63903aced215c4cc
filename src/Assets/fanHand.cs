using UnityEngine;

public class fanHand : MonoBehaviour {
    public float cardsInHand;
    public float centreIndex;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        cardsInHand = transform.childCount;
        centreIndex = ((cardsInHand - 1) / 2);

        for (float i = 0; i < cardsInHand; i++)
        {
            transform.GetChild((int)i).transform.eulerAngles = new Vector3(0, 0, -5 * (i - centreIndex));
        }
	}
}
