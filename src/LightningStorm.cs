/*
 * Spawns lightning at random points inside the Nebula on the same object, at an average rate
 * proportional to its area in sector units. With maxRange at half a sector and frequency 2,
 * probability is about 1.57 strikes per second, roughly a 2.6% chance per frame at 60 fps. Without
 * a Nebula the component disables itself.
 */
using UnityEngine;

public class LightningStorm : MonoBehaviour {

    public float lightningFrequency;
    public GameObject lightningPrefab;

    private Nebula nebula;
    public float probability;

    void Start()
    {
        nebula = GetComponent<Nebula>();
        if (nebula == null)
        {
            Debug.LogWarning(this + " expects Nebula");
            enabled = false;
            return;
        }
        var rad = nebula.maxRange / SuperCoordinates.SECTOR_SIZE;
        var area = rad * rad * Mathf.PI;
        probability = area * lightningFrequency;
    }

    void Update()
    {
        var chance = Random.Range(0f, 1f);
        if (chance < probability * Time.deltaTime)
        {
            // The radius is drawn uniformly up to 0.9 of maxRange, so strikes cluster toward the
            // centre; each strike is placed at world height zero.
            var distance = Random.Range(0f, 1f) * nebula.maxRange * 0.9f;
            var angle = Random.Range(0f, 6.28f);
            var newLightning = Instantiate(lightningPrefab);
            var offset = new Vector3(Mathf.Cos(angle) * distance, 0f, Mathf.Sin(angle) * distance);
            offset.x += transform.position.x;
            offset.z += transform.position.z;
            newLightning.transform.position = offset;
        }
    }

}
