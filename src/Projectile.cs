/*
 * Base bullet whose lifetime comes from its range and speed. It damages the first living,
 * non-friendly Health it touches, then either dies or carries on with reduced damage. Dying
 * returns it to its pool when it has a PooledObject and destroys it otherwise. Velocity must be
 * set before Range, because the Range setter divides by the current speed.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour, IPoolableComponent {

    [ReadOnly]
    public float damage;

    [ReadOnly]
    public bool punchThru;

    public GameObject impactEffect;

    protected float maxLife;
    PooledObject pooled;
    Owner _owner;

    Rigidbody _rigid;
    public Rigidbody Rigidbody {
        get
        {
            // Unity's overloaded equality treats a destroyed component as null, so this returns
            // null after destruction.
            if (this == null) {
                return null;
            }
            if(_rigid == null) {
                _rigid = GetComponent<Rigidbody>();
            }
            return _rigid;
        }
    }
    public Owner Owner {
        get {
            if(_owner == null) {
                _owner = GetComponent<Owner>();
            }
            if(_owner == null) {
                // Adds an Owner when none exists, so callers always get one.
                _owner = gameObject.AddComponent<Owner>();
            }
            return _owner;
        }
    }
    float _age;
    public float Age {
        get {
            return _age;
        }
    }
    float _range;
    public float Range {
        get {
            return _range;
        }
        set {
            float projSpeed = Rigidbody.velocity.magnitude;
            if (projSpeed <= 0) {
                Debug.LogError("Projectile velocity is zero");
                return;
            }
            _range = value;
            // Example: range 100 at speed 50 gives a lifetime of 2 s.
            maxLife = _range / projSpeed;
        }
    }

    public GameObject GameObject {
        get {
            return gameObject;
        }
    }

    protected virtual void Awake() {
        pooled = GetComponent<PooledObject>();
    }

    protected virtual void Update() {
        _age += Time.deltaTime;
        if(_age > maxLife) {
            Die();
        }
    }

    protected virtual void Die() {
        if (pooled != null) {
            pooled.Decommission();
        }
        else {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other) {
        Health otherHealth = other.GetComponent<Health>();
        if (otherHealth != null && otherHealth.IsAlive) {
            if(Owner.Team.IsFriend(otherHealth)) {
                return;
            }
            // TakeDamage returns the amount blocked, which wears down piercing shots below.
            float damageBlocked = otherHealth.TakeDamage(damage, Owner.Team);
            if(impactEffect != null) {
                GameObject effect = PoolingManager.GetInstance(impactEffect);
                effect.transform.position = transform.position;
                effect.transform.rotation = transform.rotation;
                Rigidbody r = effect.GetComponent<Rigidbody>();
                if(r != null && otherHealth.Rigidbody != null) {
                    // The impact effect mostly follows the struck object: 75% of its velocity plus
                    // 2% of the projectile's.
                    r.velocity = Rigidbody.velocity * 0.02f + otherHealth.Rigidbody.velocity * 0.75f;
                }
            }
            SoundManager.PlaySound(SoundManager.GameSound.PROJECTILE_IMPACT, transform.position, 0.1f);
            if(punchThru) {
                // Example: 10 damage with 4 blocked leaves 6 for the next hit, and the shot dies
                // once damage reaches zero or less.
                damage -= damageBlocked;
                if(damage <= 0) {
                    Die();
                }
            }
            else {
                Die();
            }
        }
    }

    /// <summary>
    /// Resets only age; maxLife is set again by the next Range assignment.
    /// </summary>
    public virtual void Recommission() {
        _age = 0;
    }
}
