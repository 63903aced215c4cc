using UnityEngine;

public class endCombatDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (GameObject.Find("gameManager").GetComponent<combatManager>().combatEnd)
        {
            Destroy(gameObject);
        }
	}
}
