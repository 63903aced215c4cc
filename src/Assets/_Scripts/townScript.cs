/*
 * Runs a town building on the map grid: Start binds it to the tile whose name matches its x,z
 * position and registers its health bar, and takeDamage plays hit feedback, lowers health and, at
 * zero or below, hides and disables the town and frees the tile.
 */
using UnityEngine;

public class townScript : MonoBehaviour {

    public int health;
    public int maxHealth;
    public GameObject myTile;
    public AudioClip damageSound;
    public GameObject damageParticle;

	// Use this for initialization
	void Start () {
        // Tile names are built from the position, so a town at x 7, z 19 looks up "(7,19)"; Find
        // returns null when no tile matches, and the next line then throws.
        myTile = GameObject.Find("(" + this.transform.position.x + "," + this.transform.position.z + ")");
        myTile.GetComponent<TileScript>().town = this.gameObject;
        myTile.GetComponent<TileScript>().holding = this.gameObject;
        GameObject.Find("healthBarManager").GetComponent<healthBarManager>().healthBars.Add(this.GetComponent<healthBar>());
        // The health set in the Inspector becomes the maximum.
        maxHealth = health;
        // The town on tile (7,19) starts with all of its renderers hidden.
        if(myTile.name == "(7,19)") {
            Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
            foreach(Renderer renderer in renderers) {
                renderer.enabled = false;
            }
        }else if(myTile.name == "(2,9)") {
            this.transform.rotation = Quaternion.Euler(0, 180, 0);
        }
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void takeDamage(int damage) {
        this.GetComponentInChildren<Animator>().SetTrigger("next");

        GameObject obj = CFX_SpawnSystem.GetNextObject(damageParticle, true);
        obj.transform.position = this.transform.position;

        StartCoroutine(Camera.main.GetComponent<CameraScript>().Shake(.5f, .05f));
        health = health - damage;
        audio.PlayOneShot(damageSound);
        if(health <= 0) {
            Destroy(this.GetComponent<healthBar>().healthBarObject);
            this.GetComponent<healthBar>().enabled = false;
            Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
            foreach(Renderer renderer in renderers) {
                renderer.enabled = false;
            }
            Light[] lights = this.GetComponentsInChildren<Light>();
            foreach(Light light in lights) {
                light.enabled = false;
            }
            this.GetComponent<BoxCollider>().enabled = false;
            myTile.GetComponent<TileScript>().townTile = false;
            myTile.GetComponent<TileScript>().holding = null;
            // Destroying the town on tile (7,19) also hides every renderer under the
            // finalGen-tagged object and sets winner to 1 on the gameManager.
            if(myTile.name == "(7,19)") {
                Renderer[] finalRenderers = GameObject.FindGameObjectWithTag("finalGen").GetComponentsInChildren<Renderer>();
                foreach(Renderer finalRenderer in finalRenderers) {
                    finalRenderer.enabled = false;
                } 
                GameObject gameManager = GameObject.Find("gameManager");
                gameManager.GetComponent<gameManagerScript>().winner = 1;
            }
        }
        else if(health <= 100) {
            
        }
    }
}
