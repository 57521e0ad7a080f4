/*
 * Per-instance side of ObjectPool. Awake records the object's scale and the IPoolableComponent
 * components on it and its children. Recommission restores that scale and calls each component's
 * Recommission. Decommission parks a pooled instance inactive under its pool container, or
 * destroys an instance that was not pooled.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    public int startPoolSize = 1;
    public int maxPoolSize = 10;
    
    [System.NonSerialized]
    public bool isFromPool = false;

    [System.NonSerialized]
    public Transform poolingContainer;

    private IPoolableComponent[] poolableComponents;
    
    private Vector3 normalScale;

    // Use this for initialization
    void Awake()
    {
        
        // Gathered once, so poolable components added after Awake are not recommissioned.
        poolableComponents = GetComponentsInChildren<IPoolableComponent>();
        normalScale = transform.localScale;

    }

    public void Decommission()
    {
        if (isFromPool)
        {
            // The object is reparented before deactivation; ObjectPool treats the inactive state
            // as free for reuse.
            transform.parent = poolingContainer;
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }


    public void Recommission()
    {
        //Make sure scale is correct
        transform.localScale = normalScale;

        //Recommission necessary components
        foreach (IPoolableComponent comp in poolableComponents)
        {
            comp.Recommission();
        }
    }
}
