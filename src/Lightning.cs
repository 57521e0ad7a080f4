/*
 * A single lightning strike that lights the scene, damages nearby ships and then removes itself.
 * Start registers it as a lighting source and sets intensity to 1.75. Intensity then decays by a
 * factor of 0.9 each frame, and GetColorAt uses it to scale the colour. The strike pass runs after
 * 0.1 s, and the object is destroyed after 5 s.
 */
using UnityEngine;

public class Lightning : MonoBehaviour, IColorSource, IComponent
{

    public Color peakColor;
    public float range;
    public Discovery discovery;
    public AudioSource thunderClose;
    public AudioSource thunderDistant;
    public float maxDamage;
    public float discoverDistance = 100f;

    public GameObject damagePrefab;

    public GameObject GameObject
    {
        get
        {
            // Returns null once Unity has destroyed this component, which is how the environment
            // manager knows to drop it.
            return this == null ? null : gameObject;
        }
    }

    public Color GetColorAt(Vector3 position)
    {
        float dist = Vector3.Distance(transform.position, position);
        float weight = 0f;
        if (dist < range)
        {
            // Linear falloff times intensity: range 100, distance 50 and intensity 1.75 give a
            // weight of 0.875.
            weight = Mathf.Clamp(((range - dist) / range) * intensity, 0, 1);
        }
        return Color.Lerp(Color.clear, peakColor, weight);
    }

    float timer = 0f;
    float flash = 0f;
    float intensity = 1f;

    void Start()
    {
        EnvironmentManager.RegisterLightingColor(this);
        timer = 0f;
        intensity = 1.75f;
        thunderClose.Play();
        thunderClose.pitch = Random.Range(0.75f, 1.25f);
        thunderDistant.pitch = Random.Range(0.5f, 1.75f);
    }

    void Update()
    {
        intensity *= 0.9f;
        timer += Time.deltaTime;
        // The flash flag makes this block run only once.
        if (flash == 0f && timer > 0.1f)
        {
            flash = 1f;
            intensity = 1f;
            thunderDistant.Play();
            float radius = 60f;
            foreach (var ship in GameWorld.ActiveShips)
            {
                var dist = Vector3.Distance(transform.position, ship.Position);
                if (dist < radius)
                {
                    var modules = new System.Collections.Generic.List<ShipModule>(ship.Modules);
                    if (modules.Count > 0)
                    {
                        var target = modules[Random.Range(0, modules.Count)];
                        // Damage falls linearly to zero at 60 units: maxDamage 20 at distance 30
                        // deals 10, to one randomly chosen module.
                        float damage = maxDamage * ((radius - dist) / radius);
                        target.Health.TakeDamage(damage, null);

                        if (damage > 5f && damagePrefab != null)
                        {
                            var damageFx = PoolingManager.GetInstance(damagePrefab);
                            damageFx.transform.position = target.transform.position;
                        }
                    }
                }
                // Discovery uses its own distance, separate from the 60-unit damage radius.
                if (ship == Player.PlayerShip && dist < discoverDistance)
                {
                    DiscoveryManager.PlayerDiscovered(discovery);
                }
            }
        }
        if (timer > 5f)
        {
            Destroy(gameObject);
        }
    }
}
