// Stand-in for Cartoon FX's spawn system: hands out a live copy of an effect prefab.
using UnityEngine;

public class CFX_SpawnSystem
{
	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
	{
		GameObject obj = Object.Instantiate(sourceObj);
		obj.SetActive(activateObject);
		return obj;
	}
}
