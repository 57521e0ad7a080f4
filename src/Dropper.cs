/*
 * Spawns one copy of dropPrefab under the game's transients object at this object's position,
 * flattened onto the y = 0 plane. Without a prefab it does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
public class Dropper : MonoBehaviour
{

    public Drop dropPrefab;

    public void Drop()
    {
        if (dropPrefab != null)
        {
            Drop drop = GameObject.Instantiate(dropPrefab, Manager<GameManager>.Instance.transients);
            Vector3 position = transform.position;
            position.y = 0;
            drop.transform.position = position;
        }
    }

}
