/*
 * Maps prefab names to PersistentObject prefabs loaded from four Resources folders. The lookup is
 * built once, either in Start or on the first GetPrefab or GetPrefabInstance call, guarded by a
 * static flag. GetPrefab returns the prefab asset itself and GetPrefabInstance returns a new
 * instance; both give null for an unknown name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistentFactory : Manager<PersistentFactory>
{
    /// <summary>
    /// Shared with the static lookup; once set, later Init calls return at once.
    /// </summary>
    static bool initialized = false;

    static Dictionary<string, PersistentObject> lookup;

    public static PersistentObject GetPrefab(string prefabName)
    {
        if (!initialized)
        {
            // This lazy path lets lookups work even when Start has not yet run.
            Instance.Init();
        }
       
        PersistentObject result = null;
        lookup.TryGetValue(prefabName, out result);
        return result;
    }

    public static PersistentObject GetPrefabInstance(string prefabName)
    {
        if (!initialized)
        {
            Instance.Init();
        }
       
        PersistentObject obj = null;
        lookup.TryGetValue(prefabName, out obj);
        
        if (obj != null)
        {
            return GameObject.Instantiate(obj);
        }
        else
        {
            return null;
        }
    }

    public override void Init()
    {
        if (initialized)
            return;
        
        
        base.Init();
        lookup = new Dictionary<string, PersistentObject>();
        
        // Folders load in this order and the first prefab with a given name wins, so a duplicate
        // in a later folder is logged and ignored.
        PopulateLookup("Prefabs/Ships");
        PopulateLookup("Prefabs/Planets");
        PopulateLookup("Prefabs/Cores");
        PopulateLookup("Prefabs/Celestials");
        
        initialized = true;
    }

    void PopulateLookup(string path)
    {
        PersistentObject[] prefabs = Resources.LoadAll<PersistentObject>(path);

        foreach (PersistentObject obj in prefabs)
        {
            if (lookup.ContainsKey(obj.name))
            {
                Debug.LogError("Duplicate persistent '" + obj.name + "'"); 
                continue;
            }

            // Keys are the asset names of the loaded prefabs.
            lookup[obj.name] = obj;
        }
    }

    private void Start()
    {
        Init();
    }
}
