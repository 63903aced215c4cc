/*
 * Registers an obstacle with its grid tile: on its first Update it finds the tile named "(x,z)"
 * from its local position, marks it holding this obstacle, then disables itself.
 */
using UnityEngine;

public class obstacleScript : MonoBehaviour
{
    public GameObject myTile;
    bool setHolding;

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if(!setHolding)
        {
            myTile = GameObject.Find("(" + transform.localPosition.x + "," + transform.localPosition.z + ")");
            myTile.GetComponent<TileScript>().holding = gameObject;
            myTile.GetComponent<TileScript>().obstacleTile = true;
            this.enabled = false;
        }

    }


}
