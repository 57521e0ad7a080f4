/*
 * moduleInstance must be set before Start. All timing uses unscaled time and is counted from
 * startDelay.
 */
using System;
using UnityEngine;

/// <summary>
/// When we remove a module from a ship.
/// </summary>
public class ModuleRecycleEffect : MonoBehaviour {

    public float removeDelay;
    [NonSerialized]
    public float startDelay;
    float timer = 0f;
    bool started = false;

    [NonSerialized]
    public ShipModule moduleInstance;

    void Start()
    {
        if (moduleInstance == null)
        {
            enabled = false;
            return;
        }
        transform.position = moduleInstance.transform.position;
    }

    void Update()
    {
        // A load that replaced the ship took the module with it.
        if (moduleInstance == null) { Destroy(gameObject); return; }
        timer += Time.unscaledDeltaTime;
        if (timer >= startDelay && !started)
        {
            SoundManager.PlayUI(UISound.MODULE_RECYCLE);
            foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>())
            {
                particleSystem.Play();
            }
            started = true;
        }
        // With startDelay 0.5 and removeDelay 1: particles and sound start once at 0.5 s, the
        // module shrinks from 1.5 to 1.75 s, and it is returned at 3.5 s.
        if (timer > removeDelay + startDelay)
        {
            float t = Mathf.Clamp01((timer - (removeDelay + startDelay)) * 4f);
            moduleInstance.transform.localScale = new Vector3(1f - t, 1f - t, 1f - t);
        }
        if (timer > 3f + startDelay)
        {
            // If removeDelay is above 2.75, the module is returned to Shipbuilder before it has
            // finished shrinking.
            Shipbuilder.ReturnModuleInstance(moduleInstance);
            Destroy(gameObject);
        }
    }
}
