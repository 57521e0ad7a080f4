/*
 * Drives a combat drone that fires straight ahead at enemies and cleans itself up. Each frame it
 * returns to its pool if it has no target and is more than 500 units from the player. It kills
 * itself once its mothership is gone. When its cooldown has elapsed, it raycasts forward and fires
 * one projectile if any hit carries an enemy Health. Recommission hooks the death handler, which
 * adds a short smooth removal and a death effect, and the removal then returns the fighter to its
 * pool.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class Fighter : MonoBehaviour, IPoolableComponent
{

    public Projectile projectilePrefab;
    public float projectileSpeed;

    public float fireRate = 2;
    public float attackDamage = 0;
    public float attackRange = 10;
    
    public GameObject deathEffect;

    Drone _drone;
    Rigidbody _rigid;
    Health _health;
    Owner _owner;
    Ship _mothership;
    Ship _targetShip;
    
    PooledObject pooled;

    #region Accessors
    /// <summary>
    /// Setting the target also points the Drone at that ship's transform.
    /// </summary>
    public Ship TargetShip {
        get {
            return _targetShip;
        }
        set {
            _targetShip = value;
            Drone.Target = _targetShip.transform;
        }
    }

    public Ship MotherShip
    {
        get
        {
            return _mothership;
        }
        set
        {
            _mothership = value;
        }
    }

    public Rigidbody Rigid
    {
        get
        {
            if (_rigid == null) {
                _rigid = GetComponent<Rigidbody>();
            }

            return _rigid;
        }
    }

    public Drone Drone {

        get
        {
           if(_drone == null) {
                _drone = GetComponent<Drone>();
            }
            return _drone;
        }
    }

    public Health Health {
        get {
            if(_health == null) {
                _health = GetComponent<Health>();
            }
            return _health;
        }
    }

    public Owner Owner {
        get {
            if(_owner == null) {
                _owner = GetComponent<Owner>();
            }
            return _owner;
        }
    }
    #endregion

    void Start() {
        pooled = GetComponent<PooledObject>();
        Recommission();
    }

    float fireTimer = 0;

    void Update()
    {
        // With no target, a fighter more than 500 units from the player goes back to its pool.
        if(TargetShip == null) {
            if (Vector3.Distance(transform.position, Player.PlayerPosition) > 500)
            {
                Die();
            }

        }
        // The IsAlive check keeps Kill from being called again on every later frame.
        if(MotherShip == null && Health.IsAlive) {
            Health.Kill();    
        }


        // Cooldown: with fireRate 2 the fighter may fire once more than 0.5 s have passed. The
        // timer only advances while cooling down, so once ready it stays ready until Fire resets
        // it.
        if(fireTimer > 1/fireRate) {
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            // Only colliders on targetLayers within attackRange count, and at most ten hits fit in
            // hitCache.
            LayerMask mask = targetLayers;
            int hits = Physics.RaycastNonAlloc(transform.position, forward, hitCache, attackRange, mask);
            for (int i = 0; i < hits; i++)
            {
                Health health = hitCache[i].collider.GetComponent<Health>();
                if (health != null && Owner.IsEnemy(health.Owner))
                {
                    // One shot for the first enemy on the ray.
                    Fire();
                    break;
                }
            }
        }
        else {
            fireTimer += Time.deltaTime;
        }
        
    }

    public LayerMask targetLayers;
    private RaycastHit[] hitCache = new RaycastHit[10];

    /// <summary>
    /// Unsubscribing first means repeated calls never leave OnKilled registered twice.
    /// </summary>
    public void Recommission() {
        Health.OnKilled -= OnKilled;
        Health.OnKilled += OnKilled;
    }

    void Fire() {
        Projectile p = Instantiate(projectilePrefab);
        p.transform.position = transform.position;
        p.transform.rotation = transform.rotation;
        // The projectile inherits the fighter's velocity plus projectileSpeed along its facing.
        // Velocity must be set before Range, because the Range setter divides by the current speed
        // to get the lifetime.
        p.Rigidbody.velocity = Rigid.velocity + transform.forward * projectileSpeed;
        p.Range = attackRange;
        p.damage = attackDamage;
        p.Owner.teamId = Owner.teamId;
        fireTimer = 0;
    }

    void OnKilled(Health health) {
        // Removal is deferred: SmoothRemove waits at least 0.25 s and then calls Die to return the
        // fighter to its pool.
        SmoothRemove smoothRemove = gameObject.AddComponent<SmoothRemove>();
        smoothRemove.minLife = 0.25f;
        smoothRemove.OnRemoveComplete = Die;
        if (deathEffect != null) {
            GameObject effect = PoolingManager.GetInstance(deathEffect);
            effect.transform.position = transform.position;
            Rigidbody r = effect.GetComponent<Rigidbody>();
            if (r != null) {
                // The death effect keeps the fighter's momentum.
                r.velocity = Rigid.velocity;
            }
        }
    }

    void Die() {
        pooled.Decommission();
    }

}
