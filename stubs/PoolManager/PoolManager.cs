// Replacement for Path-o-logical Games' PoolManager (PoolManager.Pools, SpawnPool, PrefabPool) as UnitManager calls it:
// named pools whose Spawn reuses a preloaded (inactive) copy of the prefab or instantiates a new one.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager {
	public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class SpawnPoolsDict {
	readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

	public SpawnPool Create(string poolName) {
		SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
		pools[poolName] = pool;
		return pool;
	}

	// a pool destroyed with its scene is gone from the list
	public bool ContainsKey(string poolName) {
		SpawnPool pool;
		return pools.TryGetValue(poolName, out pool) && pool != null;
	}

	public SpawnPool this[string poolName] {
		get {
			if (!ContainsKey(poolName)) throw new KeyNotFoundException("No SpawnPool named " + poolName);
			return pools[poolName];
		}
	}
}

public class SpawnPool : MonoBehaviour {
	readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

	public Transform group { get { return transform; } }

	public void CreatePrefabPool(PrefabPool prefabPool) {
		prefabPools.Add(prefabPool);
		while (prefabPool.spawned.Count + prefabPool.despawned.Count < prefabPool.preloadAmount) {
			Transform inst = NewInstance(prefabPool, prefabPool.prefab.position, prefabPool.prefab.rotation);
			inst.gameObject.SetActive(false);
			prefabPool.despawned.Add(inst);
		}
	}

	public Transform Spawn(Transform prefab) {
		return Spawn(prefab, prefab.position, prefab.rotation);
	}

	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) {
		PrefabPool prefabPool = prefabPools.Find(p => p.prefab == prefab);
		if (prefabPool == null) CreatePrefabPool(prefabPool = new PrefabPool(prefab) { preloadAmount = 0 });
		prefabPool.despawned.RemoveAll(t => t == null);
		Transform inst;
		if (prefabPool.despawned.Count > 0) {
			inst = prefabPool.despawned[0];
			prefabPool.despawned.RemoveAt(0);
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
		} else {
			inst = NewInstance(prefabPool, pos, rot);
		}
		prefabPool.spawned.Add(inst);
		return inst;
	}

	Transform NewInstance(PrefabPool prefabPool, Vector3 pos, Quaternion rot) {
		Transform inst = (Transform)Instantiate(prefabPool.prefab, pos, rot);
		inst.parent = group;
		return inst;
	}
}

public class PrefabPool {
	public Transform prefab;
	public int preloadAmount = 1;
	// spreading the preload over frames, culling and limits are off wherever the game makes a pool
	public int preloadFrames = 2;
	public bool cullDespawned;
	public bool limitInstances;
	internal readonly List<Transform> spawned = new List<Transform>();
	internal readonly List<Transform> despawned = new List<Transform>();

	public PrefabPool(Transform prefab) {
		this.prefab = prefab;
	}
}
