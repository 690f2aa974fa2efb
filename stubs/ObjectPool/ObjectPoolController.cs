// Stands in for the object-pool plug-in's ObjectPoolController. Prefabs that carry a PoolableObject
// are pooled: Destroy deactivates a copy and keeps it, Instantiate reuses a kept one. Other objects
// are made and destroyed as usual.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolController
{
	static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();

	/// <summary>Makes one pooled copy ready if none is kept; done at once, so nothing to wait for.</summary>
	public static Coroutine Preload(GameObject prefab)
	{
		if (prefab.GetComponent<PoolableObject>() != null && Take(prefab) == null)
		{
			GameObject copy = Create(prefab);
			copy.SetActive(false);
			Pool(prefab).Push(copy);
		}
		return null;
	}

	public static GameObject Instantiate(GameObject prefab)
	{
		if (prefab.GetComponent<PoolableObject>() == null)
			return Object.Instantiate(prefab);
		GameObject copy = Take(prefab);
		if (copy == null)
			return Create(prefab);
		Pool(prefab).Pop();
		copy.SetActive(true);
		return copy;
	}

	public static void Destroy(GameObject obj)
	{
		PoolableObject poolable = obj.GetComponent<PoolableObject>();
		if (poolable == null || poolable.prefab == null)
		{
			Object.Destroy(obj);
			return;
		}
		obj.SetActive(false);
		obj.transform.SetParent(null);
		Pool(poolable.prefab).Push(obj);
	}

	static GameObject Create(GameObject prefab)
	{
		GameObject copy = Object.Instantiate(prefab);
		copy.GetComponent<PoolableObject>().prefab = prefab;
		return copy;
	}

	/// <summary>The kept copy on top of the prefab's pool, dropping copies destroyed meanwhile.</summary>
	static GameObject Take(GameObject prefab)
	{
		Stack<GameObject> pool = Pool(prefab);
		while (pool.Count > 0 && pool.Peek() == null)
			pool.Pop();
		return pool.Count > 0 ? pool.Peek() : null;
	}

	static Stack<GameObject> Pool(GameObject prefab)
	{
		Stack<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new Stack<GameObject>();
			pools[prefab] = pool;
		}
		return pool;
	}
}
