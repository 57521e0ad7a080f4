/*
 * Generates nebula save data on a circle around the core, at the given radian angle and distance,
 * with a normally distributed maxRange.
 */
using UnityEngine;

public class ProceduralNebula : ProceduralOrbital
{
    Nebula _nebula;

    Nebula Nebula
    {
        get
        {
            if (_nebula == null)
            {
                _nebula = GetComponent<Nebula>();
            }

            return _nebula;
        }
    }

    public float averageRange = 1000;
    public float rangeDistribution = 200;

    /// <summary>
    /// A nebula claims no orbit width.
    /// </summary>
    public override float OrbitWidth
    {
        get
        {
            return 0;
        }
    }

    public override PersistentData GenerateOrbit(PersistentData core, float angle, float distance, int depth, System.Random random)
    {
        NebulaData data = Nebula.GetSaveData() as NebulaData;

        data.x = core.x + Mathf.Cos(angle) * distance;
        data.z = core.z + Mathf.Sin(angle) * distance;

        data.maxRange = UniverseGenerator.NormalDistribution(averageRange, rangeDistribution, random);


        return data;
    }
}
