// Stand-in for the UnityPatterns ObjectPool script (extension methods CreatePool/Spawn/Recycle/RecycleAll).
// Pooled instances are really reused. The upstream MonoBehaviour singleton is replaced by static
// dictionaries plus a lazily created "ObjectPool" object that holds recycled instances.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
	static Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
	static Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();
	static HashSet<GameObject> idleObjects = new HashSet<GameObject>();
	static GameObject root;

	// The holder dies with Engine.Reset; every pool entry from before then is gone too.
	static Transform Root
	{
		get
		{
			if (root == null)
			{
				pooledObjects.Clear();
				spawnedObjects.Clear();
				idleObjects.Clear();
				root = new GameObject("ObjectPool");
			}
			return root.transform;
		}
	}

	public static void CreatePool(this GameObject prefab, int initialPoolSize)
	{
		Transform parent = Root;
		List<GameObject> list;
		if (prefab == null || pooledObjects.TryGetValue(prefab, out list))
			return;
		list = new List<GameObject>();
		pooledObjects.Add(prefab, list);
		if (initialPoolSize > 0)
		{
			bool active = prefab.activeSelf;
			prefab.SetActive(false);
			while (list.Count < initialPoolSize)
			{
				GameObject obj = Object.Instantiate(prefab);
				obj.transform.parent = parent;
				list.Add(obj);
				idleObjects.Add(obj);
			}
			prefab.SetActive(active);
		}
	}

	public static void CreatePool<T>(this T prefab) where T : Component
	{
		CreatePool(prefab.gameObject, 0);
	}

	public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
	{
		CreatePool(prefab.gameObject, initialPoolSize);
	}

	// Positions are local to the parent, as upstream; with no parent they are world positions.
	static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
	{
		CreatePool(prefab, 0);
		List<GameObject> list = pooledObjects[prefab];
		GameObject obj = null;
		while (obj == null && list.Count > 0)
		{
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			idleObjects.Remove(obj);
		}
		bool reused = obj != null;
		if (!reused)
			obj = Object.Instantiate(prefab);
		Transform trans = obj.transform;
		trans.parent = parent;
		trans.localPosition = position;
		trans.localRotation = rotation;
		if (reused)
			obj.SetActive(true);
		spawnedObjects[obj] = prefab;
		return obj;
	}

	public static GameObject Spawn(this GameObject prefab, Vector3 position)
	{
		return Spawn(prefab, null, position, Quaternion.identity);
	}

	public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position)
	{
		return Spawn(prefab, parent, position, Quaternion.identity);
	}

	public static T Spawn<T>(this T prefab, Transform parent) where T : Component
	{
		return Spawn(prefab.gameObject, parent, Vector3.zero, Quaternion.identity).GetComponent<T>();
	}

	public static T Spawn<T>(this T prefab, Transform parent, Vector3 position) where T : Component
	{
		return Spawn(prefab.gameObject, parent, position, Quaternion.identity).GetComponent<T>();
	}

	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
	{
		return Spawn(prefab.gameObject, null, position, Quaternion.identity).GetComponent<T>();
	}

	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		return Spawn(prefab.gameObject, null, position, rotation).GetComponent<T>();
	}

	public static void Recycle(this GameObject obj)
	{
		Transform parent = Root;
		GameObject prefab;
		// A second Recycle of an idle object is ignored here; in the UnityPatterns script it is
		// not in the spawned list, so it is destroyed.
		if (obj == null || idleObjects.Contains(obj))
			return;
		if (spawnedObjects.TryGetValue(obj, out prefab))
		{
			spawnedObjects.Remove(obj);
			if (prefab == null)
			{
				Object.Destroy(obj);
				return;
			}
			obj.SetActive(false);
			obj.transform.parent = parent;
			pooledObjects[prefab].Add(obj);
			idleObjects.Add(obj);
		}
		else
		{
			Object.Destroy(obj);
		}
	}

	public static void Recycle<T>(this T obj) where T : Component
	{
		if (obj != null)
			Recycle(obj.gameObject);
	}

	public static void RecycleAll(this GameObject prefab)
	{
		List<GameObject> live = new List<GameObject>();
		List<GameObject> dead = new List<GameObject>();
		foreach (KeyValuePair<GameObject, GameObject> pair in spawnedObjects)
		{
			if (pair.Value != prefab)
				continue;
			if (pair.Key == null)
				dead.Add(pair.Key);
			else
				live.Add(pair.Key);
		}
		foreach (GameObject obj in dead)
			spawnedObjects.Remove(obj);
		foreach (GameObject obj in live)
			Recycle(obj);
	}

	public static void RecycleAll<T>(this T prefab) where T : Component
	{
		RecycleAll(prefab.gameObject);
	}
}
