using UnityEngine;
using Sirenix.OdinInspector;
using Newtonsoft.Json;

public class PoolingManager : Manager<PoolingManager> {

	PrefabFactory prefabFactory;


    /// <summary>
    /// Fetched lazily, so it works even before Init has run.
    /// </summary>
    public static PrefabFactory Factory {
		get { 
			if (Instance.prefabFactory == null) {
				Instance.prefabFactory = Instance.GetComponent<PrefabFactory> ();
			}
			return Instance.prefabFactory; }
	}

    // Get instances of commonly-used game objects from
    // the factory where they are pre-spawned.
    public static GameObject GetInstance(string prefabName) {
        return Factory.GetInstance(prefabName);
    }

    public static GameObject GetInstance(GameObject prefab) {
		// Uses the field directly, so it needs Init or Factory to have set it first; instances are
		// parented under the transients object.
		GameObject instance = Instance.prefabFactory.GetInstance (prefab);
        instance.transform.parent = GameManager.Instance.transients;
		return instance;
    }

    // *** This is the restart button for the game!
    public static void Reset() {
		// Returns every spawned instance to the pool.
		Factory.RepoolAll ();
    }

    public override void Init() {
		Instance.prefabFactory = GetComponent<PrefabFactory> ();
		Instance.prefabFactory.Init ();
	}
}
