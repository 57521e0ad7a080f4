/*
 * One pooled debris piece that carries a single module. The Module setter moves the piece onto the
 * module and makes the module its child. Module must be set before deathDelay runs out, because
 * the death step reads it. Update pushes the piece away from origin once after breakDelay. After
 * deathDelay it lets any Dropper drop, spawns the death effect and hands removal to SmoothRemove,
 * which calls Die when done. Recommission resets the timers and destroys the module carried last
 * time.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ModuleShatter : MonoBehaviour, IPoolableComponent
{

    public Rigidbody origin;
    public GameObject deathPrefab;

    public float breakDelay = 0f;
    public float deathDelay = 1f;
    float timer = 0f;
    bool broken = false;
    bool destroyed = false;

    Rigidbody _rigid;
    public Rigidbody Rigidbody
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

    ShipModule _module;

    public ShipModule Module
    {
        set
        {
            _module = value;
            transform.position = _module.transform.position;
            _module.transform.parent = transform;
        }
    }

    PooledObject _pooled;

    PooledObject Pooled
    {
        get
        {
            if (_pooled == null)
            {
                _pooled = GetComponent<PooledObject>();
            }
            return _pooled;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (destroyed)
        {
            // Once removal has begun, updates stop until Recommission.
            return;
        }
        timer += Time.deltaTime;
        if (timer > breakDelay && !broken)
        {
            if (origin != null)
            {
                Rigidbody.AddExplosionForce(6f, origin.transform.position, 0f, 0f, ForceMode.Impulse);
            }
            broken = true;
        }
        if (timer > deathDelay && !destroyed)
        {
            var dropper = _module.GetComponent<Dropper>();
            if (dropper != null)
            {
                dropper.Drop();
            }
            var death = PoolingManager.GetInstance(deathPrefab.name);
            death.transform.position = transform.position;
            SmoothRemove removeSelf = gameObject.AddComponent<SmoothRemove>();
            removeSelf.OnRemoveComplete = Die;
            removeSelf.minLife = 0.2f;
            SoundManager.PlaySound(SoundManager.GameSound.MODULE_DEATH, transform.position, 0.5f);
            destroyed = true;
        }
    }

    public void Recommission()
    {
        destroyed = false;
        broken = false;
        timer = 0f;
        if (_module != null)
        {
            Destroy(_module.gameObject);
            _module = null;
        }
    }

    void Die()
    {
        if (Pooled != null)
        {
            // Goes back to the pool if pooled, otherwise destroys the object.
            Pooled.Decommission();
        }
        else
        {
            Destroy(gameObject);
        }
    }

}
