/*
 * Coroutine that spawns the projectile prefab two units above the tower and arcs it toward the
 * target's position, which is read again each frame. At the end it shakes the main camera and
 * destroys the shot.
 */
using UnityEngine;
using System.Collections;

public class siegeTower : MonoBehaviour {
	public GameObject projectile;

	//flies a projectile from the tower to the target over about a second
	public IEnumerator simulateProjectile(Transform target){
		Vector3 start = transform.position + new Vector3(0, 2f, 0);
		GameObject shot = Instantiate(projectile, start, Quaternion.identity) as GameObject;
		for(float t = 0; t < 1; t += Time.deltaTime){
			Vector3 pos = Vector3.Lerp(start, target.position, t);
			// The lift is 8t(1-t). It is 0 at both ends and peaks at 2 units when t is 0.5.
			pos.y += 8f * t * (1 - t);
			shot.transform.position = pos;
			yield return null;
		}
		shot.transform.position = target.position;
		StartCoroutine(Camera.main.GetComponent<CameraScript>().Shake(.4f, .04f));
		Destroy(shot);
	}
}
