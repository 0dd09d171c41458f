// Stand-in for FastPool: one pool an id; an inactive copy is reused, else a new one is made.
using System.Collections.Generic;
using UnityEngine;

public static class FastPoolManager
{
	static Dictionary<int, FastPool> pools = new Dictionary<int, FastPool>();

	public static FastPool GetPool(int id, GameObject prefab)
	{
		if (!pools.TryGetValue(id, out FastPool pool)) pools[id] = pool = new FastPool { prefab = prefab };
		return pool;
	}
}

public class FastPool
{
	internal GameObject prefab;
	List<GameObject> copies = new List<GameObject>();

	public GameObject FastInstantiate()
	{
		copies.RemoveAll(c => !c);
		GameObject copy = copies.Find(c => !c.activeSelf);
		if (copy == null) copies.Add(copy = Object.Instantiate(prefab));
		copy.SetActive(true);
		return copy;
	}
}
