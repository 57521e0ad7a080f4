/*
 * Generates planet save data orbiting a core: position on a circle at the radian angle and
 * distance, a fresh seed, normally distributed scale and rotation, level from depth, and orbit
 * data when present.
 */
using UnityEngine;

public class ProceduralPlanet : ProceduralOrbital
{
    private const float MIN_SIZE = 40;
    private const float MAX_SIZE = 200;

    Planet _planet;

    public float averageSize = 50;
    public float sizeDistribution = 10;
    public float averageRotation = 120;
    public float rotationDistribution = 20;

    Planet Planet
    {
        get
        {
            if (_planet == null)
            {
                _planet = GetComponent<Planet>();
            }

            return _planet;
        }
    }

    public override float OrbitWidth
    {
        get
        {
            // With defaults this is 50 + 10 * 4 = 90.
            return averageSize + sizeDistribution * 4;
        }
    }

    public override PersistentData GenerateOrbit(PersistentData core, float angle, float distance, int depth, System.Random random)
    {
        PlanetData data = Planet.GetSaveData() as PlanetData;

        
        data.x = core.x + Mathf.Cos(angle) * distance;
        data.z = core.z + Mathf.Sin(angle) * distance;

        data.seed = random.Next();

        data.scale = UniverseGenerator.NormalDistribution(averageSize, sizeDistribution, random);

        // Scale is clamped to MIN_SIZE..MAX_SIZE, 40 to 200.
        if(data.scale < MIN_SIZE)
        {
            data.scale = MIN_SIZE;
        }

        if(data.scale > MAX_SIZE)
        {
            data.scale = MAX_SIZE;
        }

        data.rotationPeriod = UniverseGenerator.NormalDistribution(averageRotation, rotationDistribution, random);

        // The rotation period has a floor of 30 and no upper bound.
        if(data.rotationPeriod < 30)
        {
            data.rotationPeriod = 30;
        }

        data.level = depth;

        OrbitData orbitData = (OrbitData)data.FindData("Orbit");

        // Orbit data is filled only when the save data carries an "Orbit" entry.
        if (orbitData != null)
        {
            orbitData.orbittedId = core.persistentId;
            orbitData.angle = angle;
            orbitData.distance = distance;
        }

        return data;
    }
}
