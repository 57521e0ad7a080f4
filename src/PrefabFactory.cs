using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serves the listed prefabs by name and hands out instances of them. Prefabs carrying a
/// PooledObject come from an ObjectPool kept per prefab; any other prefab is simply instantiated.
/// </summary>
public class PrefabFactory : MonoBehaviour {

	public List<GameObject> prefabs = new List<GameObject> ();

	[NonSerialized]
	Dictionary<string, GameObject> prefabLookup;
	[NonSerialized]
	Dictionary<GameObject, ObjectPool> pools;

	/// <summary>
	/// Builds the name lookup and pre-spawns the pools of the listed pooled prefabs.
	/// </summary>
	public void Init() {
		prefabLookup = new Dictionary<string, GameObject> ();
		if (pools == null) {
			pools = new Dictionary<GameObject, ObjectPool> ();
		}
		foreach (GameObject prefab in prefabs) {
			if (prefab == null) {
				Debug.LogWarning (this + " has an empty prefab slot");
				continue;
			}
			// A later prefab with the same name replaces the earlier one.
			prefabLookup [prefab.name] = prefab;
			if (prefab.GetComponent<PooledObject> () != null) {
				GetPool (prefab);
			}
		}
	}

	/// <summary>
	/// Null, with a warning, for a name that is not listed.
	/// </summary>
	public GameObject GetPrefab(string prefabName) {
		if (prefabLookup == null) {
			Init ();
		}
		GameObject prefab;
		if (!prefabLookup.TryGetValue (prefabName, out prefab)) {
			Debug.LogWarning ("No prefab named '" + prefabName + "' in " + name);
		}
		return prefab;
	}

	public GameObject GetInstance(string prefabName) {
		GameObject prefab = GetPrefab (prefabName);
		if (prefab == null) {
			return null;
		}
		return GetInstance (prefab);
	}

	/// <summary>
	/// Pooled prefabs need not be listed; their pool is made on first use.
	/// </summary>
	public GameObject GetInstance(GameObject prefab) {
		if (prefab == null) {
			return null;
		}
		if (prefab.GetComponent<PooledObject> () == null) {
			return Instantiate (prefab);
		}
		return GetPool (prefab).GetObject ().gameObject;
	}

	/// <summary>
	/// Returns every active pooled instance to its pool.
	/// </summary>
	public void RepoolAll() {
		if (pools == null) {
			return;
		}
		foreach (ObjectPool pool in pools.Values) {
			pool.DecommissionAll ();
		}
	}

	ObjectPool GetPool(GameObject prefab) {
		if (pools == null) {
			pools = new Dictionary<GameObject, ObjectPool> ();
		}
		ObjectPool pool;
		if (!pools.TryGetValue (prefab, out pool)) {
			PooledObject pooled = prefab.GetComponent<PooledObject> ();
			// Idle copies wait, inactive, under this object.
			pool = new ObjectPool (pooled, pooled.startPoolSize, pooled.maxPoolSize, false, transform);
			pools [prefab] = pool;
		}
		return pool;
	}
}
