/*
 * Removes a particle effect once it has finished, returning it to the pool when a PooledObject
 * exists and destroying it otherwise. Awake collects the child particle systems and disables the
 * component if there are none. minLife sets the earliest removal time and a positive maxLife the
 * latest; zero turns either limit off.
 */
using UnityEngine;

public class ParticleAutodestruct : MonoBehaviour, IPoolableComponent
{
    public float minLife = 0f;
    public float maxLife = 0f;
    bool started = false;
    float timer = 0f;

    private PooledObject pooled;
    ParticleSystem[] particleSystems;

    public GameObject GameObject
    {
        get
        {
            return gameObject;
        }
    }

    void Awake()
    {
        pooled = GetComponent<PooledObject>();
        particleSystems = GetComponentsInChildren<ParticleSystem>();
        if (particleSystems.Length == 0)
        {
            Debug.LogWarning(this + " not attached to a particle system.");
            enabled = false;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        // Waits until some system has emitted a particle, so that an effect that has not begun yet
        // is not taken for finished; past maxLife it counts as begun all the same.
        if (!started)
        {
            started = maxLife > 0 && timer > maxLife;
            foreach (var particleSystem in particleSystems)
            {
                if (particleSystem.particleCount > 0)
                {
                    started = true;
                }
            }
        }
        else
        {
            // The effect counts as alive while any of its systems is alive.
            bool alive = false;
            foreach (var particleSystem in particleSystems)
            {
                if (particleSystem.IsAlive())
                {
                    alive = true;
                }
            }
            // With maxLife 3, the effect is removed after 3 s even if particles remain.
            if (maxLife > 0 && timer > maxLife)
            {
                Debug.Log("Particle exceeded max life, removing.");
                alive = false;
            }
            
            // With minLife 1, an effect whose particles end at 0.4 s is kept until 1 s.
            if (!alive && timer > minLife)
            {
                if (pooled != null)
                {
                    pooled.Decommission();
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void Recommission()
    {
        timer = 0f;
        started = false;
        // Clearing before Play restarts the systems from empty, so the started check waits for new
        // particles.
        foreach (var particleSystem in particleSystems)
        {
            particleSystem.Clear();
            particleSystem.Play();
        }
    }

}
