/*
 * Warps a ship in. Setting Ship hides and shrinks the ship and sizes the effect to its radius.
 * Update waits until no collider in the team collision mask is within the radius plus one. It then
 * shows the ship, plays the sound and particles, grows the ship back to its original scale, and
 * returns the effect to the pool.
 */
using UnityEngine;

public class ShipSpawn : MonoBehaviour, IPoolableComponent
{

    Ship _ship;

    public Ship Ship
    {
        set
        {
            _ship = value;
            scale = 0.01f;
            // This is read before the ship is shrunk, so it holds the full scale.
            normalScale = _ship.Scale;
            transform.position = _ship.transform.position;
            transform.localScale = new Vector3(_ship.Radius, _ship.Radius, _ship.Radius);
            _ship.transform.localScale = new Vector3(scale, scale, scale);
            _ship.gameObject.SetActive(false);
            pooled = GetComponent<PooledObject>();
        }
    }

    ParticleSystem[] particles;

    bool coastClear = false;
    float scale;
    float normalScale;

    PooledObject pooled;

    /// <summary>
    /// One slot is enough, because the check only needs to know whether anything overlaps.
    /// </summary>
    Collider[] colliders = new Collider[1];

    public void Recommission()
    {
        coastClear = false;
        foreach (var particleSystem in particles)
        {
            particleSystem.Stop();
            particleSystem.Clear();
        }
    }

    void Awake()
    {
        particles = GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        if (!coastClear)
        {
            bool hit = Physics.OverlapSphereNonAlloc(transform.position, _ship.Radius + 1f,
                colliders, TeamManager.CollisionLayerMask) > 0;
            if (!hit)
            {
                coastClear = true;
                _ship.gameObject.SetActive(true);
                SoundManager.PlaySound(SoundManager.GameSound.WARP_IN, transform.position, 0.5f);
                foreach (var particleSystem in particles)
                {
                    particleSystem.Play();
                }
            }
        }
        else
        {
            if (scale < normalScale)
            {
                // At 2 units per second, a ship of scale 1 grows back in about 0.5 s.
                scale = Mathf.MoveTowards(scale, normalScale, Time.deltaTime * 2f);
                _ship.Scale = scale;
            }
            else
            {
                pooled.Decommission();
            }
        }
    }

}
