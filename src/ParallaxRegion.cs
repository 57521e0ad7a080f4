using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ParallaxRegion {
	public float width = 1000;
	public float height = 1000;

	public int maxElements;

	public float near = 100;
	public float far = 10;
	public Transform container;

	public List<PrefabSelection> selections;
	public Transform[] elements;

	private WeightedSelector<GameObject> selector;


	/// <summary>
	/// Initialize the object pool of candidates for the space volume.
	/// </summary>
	public void Init(){
		selector = new WeightedSelector<GameObject>();

		foreach(var ele in selections){
			if (ele.prefab == null) {
				Debug.LogError(ele + " prefab was null, not allowed for parallax volumes");
				continue;
			}
			selector[ele.prefab] = ele.weight;
		}
	}
	/// <summary>
	/// Pick a prefab to spawn.
	/// </summary>
	public GameObject ChooseElement(){
        // Lazy init lets ChooseElement be called before InitVolume has run.
        if (selector == null)
            Init();
		// if there are no options to choose, just return null
		if (selections.Count == 0)
		{
			return null;
		}
		return selector.ChooseElement();

	}
}
