/*
 * Turns an inspector-filled list of weighted prefabs into two views: a name-to-prefab dictionary
 * for lookups and a WeightedSelector for random picks. Awake builds both, and each public method
 * builds them first if lookup is still null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using PixelCrushers.DialogueSystem;

public class PrefabSelector : MonoBehaviour
{
    public List<PrefabSelection> selections;

    Dictionary<string, GameObject> lookup;
    WeightedSelector<GameObject> selector;

    private void Awake()
    {
        Initialize();
    }

    public void Initialize() {

        selector = new WeightedSelector<GameObject>();
        lookup = new Dictionary<string, GameObject>();
        foreach (PrefabSelection sel in selections) {
            // The selector indexer replaces an earlier entry for the same prefab, so a prefab
            // listed twice keeps only its last weight.
            selector[sel.prefab] = sel.weight;
            // Prefabs sharing a name collide here, and the later one wins.
            lookup[sel.prefab.name] = sel.prefab;
        }

    }

    public GameObject GetPrefab(string name) {
        if(lookup == null) {
            Initialize();
        }
        if(lookup.ContainsKey(name))
            return lookup[name];
        else
            return null;
    }

    public GameObject RandomPrefab() {
        if (lookup == null) {
            Initialize();
        }
        return selector.ChooseElement();
    }

    public GameObject RandomPrefab(System.Random rand) {
        if (lookup == null) {
            Initialize();
        }
        return selector.ChooseElement(rand.NextDouble());
    }

}

[System.Serializable]
public class PrefabSelection
{
    public GameObject prefab;
    public int weight;
}
