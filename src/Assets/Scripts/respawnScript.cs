using UnityEngine;
using System.Collections.Generic;

public class respawnScript : MonoBehaviour
{
    public List<Vector3> respawnList;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //action to take when a character has killed this one
    public Vector3 respawnPos()
    {
        for(int i = respawnList.Count - 1; i >= 0; i--)
        {
            Vector3 newPos = respawnList[i];
            if(GameObject.Find("(" + newPos.x + "," + newPos.z + ")").GetComponent<TileScript>().holding == null)
            {
                return newPos;
            }

        }
        return new Vector3(0, 0, 0);
    }


}
