/*
 * Keeps an object pinned to an optional spawn point and removes it, with its children, once a set
 * number of turn rounds have passed, reading the turn count from the gameManager object every
 * frame.
 */
using UnityEngine;

public class endTurnDestroy : MonoBehaviour {
    public Transform spawnPoint;
    public Vector3 offset;
    public int originalTurn;
    int currentTurn;
    public int turnLives = 1;

	// Use this for initialization
	void Start () {
        originalTurn = GameObject.Find("gameManager").GetComponent<gameManagerScript>().turnCount;
	}
	
	// Update is called once per frame
	void Update () {
        if (spawnPoint)
        {
            transform.position = spawnPoint.position + offset;
            transform.eulerAngles = new Vector3(0, spawnPoint.eulerAngles.y - 90, 0);
        }

        currentTurn = GameObject.Find("gameManager").GetComponent<gameManagerScript>().turnCount;

        // Two turn increments make one round. For example, an object spawned at turn 4 loses a
        // life at turn 6 and moves its reference to 6. Only exact equality counts.
        if (currentTurn == originalTurn + 2)
        {
            originalTurn = currentTurn;
            turnLives--;
        }

        if (turnLives <= 0)
        {
            foreach(Transform child in transform)
            {
                Destroy(child.gameObject);
            }

            if (GetComponent<ParticleSystem>())
                GetComponent<ParticleSystem>().loop = false;

            Destroy(gameObject);
        }
	}
}
