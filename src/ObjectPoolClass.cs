using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pooled copies of one prefab; a copy is free while it is inactive.
/// </summary>
public class ObjectPoolClass
{
	GameObject prefab;
	List<GameObject> objects = new List<GameObject>();

	public ObjectPoolClass(GameObject prefab)
	{
		this.prefab = prefab;
	}

	public void Add(int count)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject obj = (GameObject)Object.Instantiate(prefab);
			obj.SetInactive();
			objects.Add(obj);
		}
	}

	public GameObject GetObject()
	{
		// Copies destroyed by a level load are dropped.
		objects.RemoveAll(obj => obj == null);

		GameObject free = objects.Find(obj => !obj.active);
		if (free == null)
		{
			free = (GameObject)Object.Instantiate(prefab);
			objects.Add(free);
		}
		free.SetActive();
		return free;
	}
}
