/*
 * Keeps one list of idle GameObjects per integer type, all created by the constructor. Callers
 * take an object out with GetFreeObject and hand it back with AddObject, so an object is either in
 * the pool or with a caller.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class ObjectPoolManager 
{
	private GameObject tempObject = null;

	private List<List<GameObject>> pool = new List<List<GameObject>>();

	public ObjectPoolManager (int totalTypes) 
	{
		for (int i = 0; i < totalTypes; i++) 
		{
			pool.Add (new List<GameObject> ());
		}
	}


	public GameObject GetFreeObject(int type)
	{
		if (type >= pool.Count || type < 0)
			return null;
		
		if (pool[type].Count == 0)
			return null;

		// Takes the oldest idle object from the front; null means the type is out of range or has
		// nothing idle.
		tempObject = pool[type][0];
		pool[type].RemoveAt(0);
		return tempObject;
	}

	public void AddObject(GameObject obj, int type)
	{
		if (pool.Count <= type)
		{
			Debug.LogError("Type " + type + " does not exit");
			return;
		}

		pool[type].Add(obj);
	}
}
