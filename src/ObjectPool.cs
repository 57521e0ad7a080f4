/*
 * Keeps reusable instances of one PooledObject prefab. The constructor creates initialPoolSize
 * inactive copies under the container. GetObject hands out the first inactive entry; otherwise it
 * grows the list until it holds maxPoolSize entries, and beyond that it returns a fresh untracked
 * instance marked isFromPool false. An entry counts as free when it is inactive, so
 * PooledObject.Decommission, which deactivates pooled instances, is what returns them. Shrink
 * destroys surplus inactive entries, and DecommissionAll releases every active one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ObjectPool
{
    private List<PooledObject> pooledObjects;
    private PooledObject pooledObj;
    private int maxPoolSize;
    private int initialPoolSize;
    
    private Transform container;

    public ObjectPool(PooledObject obj, int initialPoolSize, int maxPoolSize, bool shouldShrink, Transform container)
    {
        this.container = container;
        this.pooledObjects = new List<PooledObject>();
        for (int i = 0; i < initialPoolSize; i++)
        {
            PooledObject newObj = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity);
            newObj.poolingContainer = container;
            newObj.gameObject.SetActive(false);
            newObj.transform.parent = container;
            this.pooledObjects.Add(newObj);
        }
        this.maxPoolSize = maxPoolSize;
        this.pooledObj = obj;
        this.initialPoolSize = initialPoolSize;
    }

    public PooledObject GetObject()
    {
		PooledObject result = null;
		
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // We can't rebuild bullets yet
            if (pooledObjects[i] == null)
            {
                // Destroyed entries stay in the list and still count toward maxPoolSize, so each
                // one lowers how many instances can be pooled.
                Debug.LogError("Pooled object '" + pooledObj + "' was destroyed, to use object pools, it must be set inactive");
                continue;
            }
            
            if (!pooledObjects[i].gameObject.activeSelf)
            {
                // Activation happens before Recommission, so the components reset in Recommission
                // run on an active object.
                pooledObjects[i].gameObject.SetActive(true);
                result = pooledObjects[i];
                result.isFromPool = true;
                result.Recommission();
                return result;
            }
        }

        // Example: with maxPoolSize 10 and 10 entries all in use, the else branch runs and the
        // caller gets an untracked instance.
        if (maxPoolSize > pooledObjects.Count)
        {
            result = GameObject.Instantiate(pooledObj, Vector3.zero, Quaternion.identity);
            if (container != null)
            {
                result.transform.parent = container;
                result.poolingContainer = container;
            }
            result.gameObject.SetActive(true);
            this.pooledObjects.Add(result);
            result.isFromPool = true;
            result.Recommission();
            return result;
        }
        else
        {
        		// This instance gets no container or parent and is not added to the list; its
        		// Decommission destroys it instead of parking it.
        		result = GameObject.Instantiate(pooledObj, Vector3.zero, Quaternion.identity);
		        result.isFromPool = false;
		        result.Recommission();
            return result;
        }
    }

    public void Shrink()
    {
        // Nothing is removed while the list holds no more than initialPoolSize entries, and no more
        // inactive objects than the excess are removed.
        int excess = pooledObjects.Count - initialPoolSize;
        if (excess <= 0)
            return;

        // Walking backwards lets Remove run without skipping entries and takes the most recently
        // added instances first. Example: initialPoolSize 2 and 5 entries give an excess of 3, so
        // at most 3 inactive entries are destroyed, and fewer if too many are in use.
        for (int i = pooledObjects.Count - 1; i >= 0 && excess > 0; i--)
        {
            if (pooledObjects[i] != null && !pooledObjects[i].gameObject.activeSelf)
            {
                PooledObject toRemove = pooledObjects[i];
                pooledObjects.Remove(toRemove);
                GameObject.Destroy(toRemove.gameObject);
                excess--;
            }
        }
    }

    public void DecommissionAll()
    {
        // Active entries handed out by GetObject carry isFromPool true, so Decommission
        // deactivates and keeps them rather than destroying them.
        foreach(PooledObject obj in pooledObjects)
        {
            if (obj != null && obj.gameObject.activeSelf)
            {
                obj.Decommission();
            }
        }
    }
}
