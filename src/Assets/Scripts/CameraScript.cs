/*
 * Moves the camera each frame in one of four modes, checked in priority order. While ReturnCamera
 * runs, Update leaves the camera alone. When movingToAction is set, it eases toward actionPos and
 * actionRot. When movingToSelected is set, it makes a half-second glide that keeps its height and
 * centres selectedPos in view. Otherwise it pans on the Horizontal and Vertical axes unless
 * lockCamera is set. setReturnStuff must be called before ReturnCamera, or the camera has no place
 * to return to.
 */
using UnityEngine;
using System.Collections;

public class CameraScript : MonoBehaviour {
	public bool lockCamera;

	public bool movingToSelected;
	public Vector3 selectedPos;

	public bool movingToAction;
	public Vector3 actionPos;
	public Quaternion actionRot;

	public float panSpeed = 8f;

	Vector3 returnPos, glideFrom;
	Quaternion returnRot;
	bool hasReturn, returning, gliding;
	float glideTime;

	// Update is called once per frame
	void Update () {
		if(returning){
			return;
		}
		if(movingToAction){
			movingToSelected = false;
			gliding = false;
			transform.position = Vector3.Lerp(transform.position, actionPos, Time.deltaTime * 3);
			transform.rotation = Quaternion.Slerp(transform.rotation, actionRot, Time.deltaTime * 3);
		}
		else if(movingToSelected){
			if(!gliding){
				gliding = true;
				glideFrom = transform.position;
				glideTime = 0;
			}
			//keep the height, put selectedPos where the camera looks
			Vector3 forward = transform.rotation * new Vector3(0, 0, 1);
			Vector3 target = new Vector3(selectedPos.x, transform.position.y, selectedPos.z);
			if(forward.y < 0){
				// The view ray drops (y - selectedPos.y) / -forward.y units along forward. Pulling
				// the target back by that much horizontally puts selectedPos under the ray;
				// looking straight down, the shift is zero.
				target -= new Vector3(forward.x, 0, forward.z) * ((transform.position.y - selectedPos.y) / -forward.y);
			}
			// At twice the frame time, glideTime reaches 1 after 0.5 s.
			glideTime += Time.deltaTime * 2;
			transform.position = Vector3.Lerp(glideFrom, target, glideTime);
			if(glideTime >= 1){
				movingToSelected = false;
				gliding = false;
			}
		}
		else{
			gliding = false;
			if(!lockCamera){
				transform.position += new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * panSpeed * Time.deltaTime;
			}
		}
	}

	public void setReturnStuff(){
		returnPos = transform.position;
		returnRot = transform.rotation;
		hasReturn = true;
	}

	public IEnumerator ReturnCamera(float duration){
		returning = true;
		Vector3 fromPos = transform.position;
		Quaternion fromRot = transform.rotation;
		// Without a saved return the loop is skipped and the camera stays put. Either way, the
		// flags are cleared and the tower renderers are enabled again.
		for(float t = 0; hasReturn && t < 1; t += Time.deltaTime / duration){
			transform.position = Vector3.Lerp(fromPos, returnPos, t);
			transform.rotation = Quaternion.Slerp(fromRot, returnRot, t);
			yield return null;
		}
		if(hasReturn){
			transform.position = returnPos;
			transform.rotation = returnRot;
		}
		hasReturn = false;
		returning = false;
		movingToAction = false;
		foreach(GameObject tower in GameObject.FindGameObjectsWithTag("tower")){
			tower.GetComponent<MeshRenderer>().enabled = true;
		}
	}

	public IEnumerator Shake(float duration, float magnitude){
		Vector3 offset = Vector3.zero;
		for(float t = 0; t < duration; t += Time.deltaTime){
			// Removing the previous offset before adding a new one, and once more at the end,
			// keeps the shake from drifting the camera.
			transform.position -= offset;
			offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * magnitude;
			transform.position += offset;
			yield return null;
		}
		transform.position -= offset;
	}
}
