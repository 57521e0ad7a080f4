/*
 * Breaks a group of modules off a ship as one physics body, then shatters them into separate
 * pieces. BreakModules must be called first: it moves this object to the ship, moves the modules
 * under it, removes them from the ship and pushes the group away from the impact point. After
 * shatterDelay, Update gives each child module to a pooled ModuleShatter and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModuleDestruction : MonoBehaviour {

    public GameObject breakPrefab;
    public GameObject shatterPrefab;

    public float shatterDelay = 1f;
    private float timer = 0f;

    private Rigidbody _rigid;
    private Rigidbody Rigidbody
    {
        get
        {
            if (_rigid == null)
            {
                _rigid = GetComponent<Rigidbody>();
            }
            return _rigid;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > shatterDelay)
        {
            foreach (Transform child in transform)
            {
                ShipModule module = child.GetComponent<ShipModule>();
                if (module != null)
                {
                    var shatter = PoolingManager.GetInstance(shatterPrefab.name).GetComponent<ModuleShatter>();
                    shatter.Module = module;
                    // Each piece dies 0.25 to 2.25 s later, so the break-up is staggered. Each one
                    // starts with the group's velocity plus an impulse away from its centre.
                    shatter.deathDelay = 0.25f + Random.Range(0f, 2f);
                    shatter.origin = Rigidbody;
                    shatter.transform.parent = null;
                    var rigid = shatter.GetComponent<Rigidbody>();
                    rigid.mass = module.mass;
                    rigid.velocity = Rigidbody.velocity;
                    rigid.AddExplosionForce(1.3f, Rigidbody.position, 0, 0, ForceMode.Impulse);
                }
            }
            SoundManager.PlaySound(SoundManager.GameSound.MODULE_SHATTER, transform.position, 1);
            Destroy(gameObject);
        }
    }

    public void BreakModules(Vector3 origin, Ship ship, ICollection<ShipModule> modules)
    {
        transform.position = ship.Position;
        // Taking the ship's velocity lets the debris keep moving with the ship before the blast is
        // added.
        Rigidbody.velocity = ship.Rigid.velocity;

        if (breakPrefab != null)
        {
            var shard = PoolingManager.GetInstance(breakPrefab);
            shard.transform.position = origin;
        }

        float mass = 0f;

        SoundManager.PlaySound(SoundManager.GameSound.MODULE_BREAK, transform.position, 0.85f);
        foreach (var module in modules)
        {
            module.transform.parent = transform;
            module.Collider.enabled = true;
            ship.RemoveModule(module);
            // The module's component is disabled but its collider is enabled, so it behaves as
            // plain debris inside this body.
            module.enabled = false;
            module.transform.parent = transform;
            mass += module.mass;
        }
        // The body's mass is the sum of the module masses, and its centre of mass is recomputed
        // for the new children.
        Rigidbody.mass = mass;
        Rigidbody.ResetCenterOfMass();
        Rigidbody.AddExplosionForce(15f, origin, 0, 0, ForceMode.VelocityChange);

        ship.RefreshBuild();
    }

}
