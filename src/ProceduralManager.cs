using System.Collections.Generic;
using UnityEngine;

public class ProceduralManager : Manager<ProceduralManager>
{
    public List<OrbitalGenEntry> orbitalGenerators;

    Dictionary<OrbitType, OrbitalGenEntry> orbGenLookUp;

    /// <summary>
    /// Builds the OrbitType lookup: the first entry per type is kept and initialised, and later
    /// duplicates are only logged.
    /// </summary>
    public override void Init()
    {
        base.Init();

        orbGenLookUp = new Dictionary<OrbitType, OrbitalGenEntry>();

        foreach(OrbitalGenEntry gen in orbitalGenerators)
        {
            if(orbGenLookUp.ContainsKey(gen.orbitType))
            {
                Debug.LogWarning("Dubplicate key for " + gen.orbitType);
                continue;
            }

            gen.Init();

            orbGenLookUp[gen.orbitType] = gen;
        }
    }

    /// <summary>
    /// Initialises the lookup on demand if Init has not run, and returns null for a type with no
    /// entry.
    /// </summary>
    public static ProceduralOrbital ChooseOrbital(OrbitType type, System.Random random)
    {
        //safety check
        if(Instance.orbGenLookUp == null)
        {
            Instance.Init();
        }

        if(Instance.orbGenLookUp.ContainsKey(type))
        {
            OrbitalGenEntry entry = Instance.orbGenLookUp[type];

            return entry.ChooseOrbital(random);
        }

        return null;
    }
}
