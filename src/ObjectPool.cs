using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses copies of prefabs: GetObject gives an active copy, Hide returns it to its pool.
/// </summary>
public static class ObjectPool
{
	static Dictionary<GameObject, ObjectPoolClass> pools = new Dictionary<GameObject, ObjectPoolClass>();

	public static void SetObject(GameObject prefab)
	{
		SetObject(prefab, 1);
	}

	/// <summary>
	/// Adds count inactive copies to the prefab's pool.
	/// </summary>
	public static void SetObject(GameObject prefab, int count)
	{
		if (!pools.ContainsKey(prefab))
			pools[prefab] = new ObjectPoolClass(prefab);
		pools[prefab].Add(count);
	}

	/// <summary>
	/// A free copy, or a new one when all are in use. The prefab must have been set first.
	/// </summary>
	public static GameObject GetObject(GameObject prefab)
	{
		return pools[prefab].GetObject();
	}

	public static void Hide(GameObject obj)
	{
		obj.SetInactive();
	}
}
