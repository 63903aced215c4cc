using UnityEngine;

public class randomStartTimes : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<Animator>().Play("idle", -1, Random.Range(-0.0f, 1.0f));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
