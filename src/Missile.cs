/*
 * Drives a homing missile that arms after a short delay, detonates near or on contact with an
 * enemy, and expires after flying its range. When autoTarget is set, Update picks the nearest
 * living enemy found by a sphere cast ahead. It kills the missile when it is armed and within
 * detonateRange of the target, and also once its age passes range divided by the drone's speed.
 * OnKilled schedules a return to the pool and, only while still armed, spawns an area burst
 * carrying the missile's team and damage. Recommission resets age, arming and rotation and hooks
 * the handler again.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

public class Missile : MonoBehaviour, IPoolableComponent {

    [NonSerialized]
    public float damage;
    [NonSerialized]
    public float range;
    public bool autoTarget;
    public float detonateRange;

    /// <summary>
    /// False for the first 0.75 s and after the flight time runs out, so a timed-out missile dies
    /// without a blast.
    /// </summary>
    bool armed = false;

    public GameObject detonatePrefab;

    Drone _drone;
    Rigidbody _rigid;
    PooledObject pooled;
    Health _health;
    public Drone Drone
    {
        get
        {
            if (_drone == null)
            {
                _drone = GetComponent<Drone>();
            }
            return _drone;
        }
    }
    public Health Health
    {
        get
        {
            if (_health == null)
            {
                _health = GetComponent<Health>();
            }
            return _health;
        }
    }
    public Owner Owner
    {
        get
        {
            return Health.Owner;
        }
    }
    Health _target;
    public Health Target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
            if(_target != null) {
                Drone.Target = _target.transform;
            }
        }
    }

    Rigidbody Rigid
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

    float age;
    /// <summary>
    /// Only objects on the Ship layer are considered for auto-targeting.
    /// </summary>
    LayerMask targetMask;

    private void Awake()
    {
        pooled = GetComponent<PooledObject>();
        targetMask = LayerMask.GetMask("Ship");
    }

    protected void Update()
    {
        // Auto-targeting retries every frame until it finds a target.
        if(Target == null && autoTarget) {
            Target = ChooseTarget();
        }

        if (Target != null) {
            Vector3 targetPosition = Target.transform.position;
            float distance = Vector3.Distance(transform.position, targetPosition);
            if (distance < detonateRange && armed)
            {
                Health.Kill();
            }
        }

        age += Time.deltaTime;
        // Example: range 300 and Drone speed 100 give a 3 s flight, armed from 0.75 s until 3 s.
        // If the flight time is 0.75 s or less, the missile never arms.
        if(age > 0.75f && age < range/Drone.speed) {
            armed = true;
        }
        // Disarming before Kill makes OnKilled skip the detonation for a missile that timed out.
        if (Health.IsAlive && age > range/Drone.speed) {
            armed = false;
            Health.Kill();
        }
    }

    /// <summary>
    /// Contact counts only while armed, and only when the missile has both a target and an owner,
    /// and the other object is an enemy.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(!armed) {
            return;
        }

        if(Target != null && Owner != null) {
            Health h = other.GetComponent<Health>();
            if(h != null) {
                if(Owner.IsEnemy(h.Owner)) {
                    Health.Kill();
                }
            }
        }
    }

    public void Recommission()
    {
        age = 0;
        armed = false;
        // Clears any orientation left over from the previous use.
        transform.rotation = Quaternion.identity;
        Health.OnKilled -= OnKilled;
        Health.OnKilled += OnKilled;
    }

    private Health ChooseTarget()
    {
        const float SPHERECAST_RADIUS = 25;
        const float SPHERECAST_DISTANCE = 150;
        
        // The cast starts 5 units ahead of the missile and sweeps a sphere of radius 25 for 150
        // units.
        Ray ray = new Ray(transform.position + transform.forward * 5, transform.forward);
        int hits = Physics.SphereCastNonAlloc(ray, SPHERECAST_RADIUS, hitBuffer, SPHERECAST_DISTANCE, targetMask);
        Health currentTarget = null;
        float minSqrDist = float.MaxValue;
        for (int i = 0; i < hits; i++)
        {
            RaycastHit hit = hitBuffer[i];
            Health health = hit.collider.GetComponent<Health>();
            if (health != null && health.IsAlive)
            {
                if (Owner.IsEnemy(health.Owner))
                {
                    //closest target
                    float sqrDist = Vector3.SqrMagnitude(transform.position-hit.point);
                    
                    // Keeps the hit with the nearest contact point. Squared distance gives the
                    // same order without a square root.
                    if(sqrDist < minSqrDist) {
                        currentTarget = health;
                        minSqrDist = sqrDist;
                    }
                }
            }
        }

        return currentTarget;
    }

    /// <summary>
    /// Holds up to 16 sphere-cast hits; the non-allocating cast drops any beyond that.
    /// </summary>
    RaycastHit[] hitBuffer = new RaycastHit[16];

    void OnKilled(Health health)
    {
        // Unsubscribes at once, and Recommission subscribes again when the missile is reused.
        health.OnKilled -= OnKilled;
        SmoothRemove smoothRemove = gameObject.AddComponent<SmoothRemove>();
        smoothRemove.minLife = 0.25f;
        smoothRemove.OnRemoveComplete = pooled.Decommission;

        if(armed) {
            GameObject detonate = PoolingManager.GetInstance(detonatePrefab);
            SoundManager.PlaySound(SoundManager.GameSound.MISSILE_BLAST, transform.position, 1);
            detonate.transform.position = transform.position;
            AOEBurst burst = detonate.GetComponent<AOEBurst>();
            burst.team = Owner.Team;
            burst.maxDamage = damage;
            Rigidbody rigid = detonate.GetComponent<Rigidbody>();
            // The blast drifts at a quarter of the missile's velocity.
            rigid.velocity = Rigid.velocity * 0.25f;
        }
    }

}
