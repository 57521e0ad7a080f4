/*
 * Attaches a pooled burn effect to a damaged object and passes it the health fraction every frame.
 * The effect is spawned the first frame health drops below full, at a random point near local
 * height 1. It stays attached after that, so it follows any later healing or damage.
 */
using UnityEngine;

public class HullBurn : MonoBehaviour
{
    public BurnEffect effect;
    private GameObject hullburn;
    private Health health;

    void Awake()
    {
        health = GetComponent<Health>();
    }

    void Update()
    {
        float healthRatio = health.HealthPercent;
        if (healthRatio < 1)
        {
            if (hullburn == null)
            {
                SpawnEffect();
            }
        }

        if (effect != null)
        {
            effect.HealthRatio = healthRatio;
        }
    }

    void SpawnEffect()
    {
        hullburn = PoolingManager.GetInstance("Hull Burn");
        hullburn.transform.parent = transform;
        hullburn.transform.localScale = Vector3.one;
        Vector3 randomCircle = Random.insideUnitSphere * 0.5f;
        // The sphere point gives horizontal scatter of up to 0.5, and the height is then forced to
        // 1.
        randomCircle.y = 1;
        hullburn.transform.localPosition = randomCircle;

        effect = hullburn.GetComponent<BurnEffect>();
    }
}
