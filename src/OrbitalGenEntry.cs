/*
 * Holds the weighted orbital choices for one orbit type. Init must run before ChooseOrbital; it
 * builds the selector and a map from each orbital back to its entry. An entry with a null orbital
 * sets the selector's default frequency instead of adding a choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OrbitalGenEntry
{

    public OrbitType orbitType;

    public List<OrbitalFrequency> orbitalFrequencies;

    private WeightedSelector<ProceduralOrbital> selector;

    private Dictionary<ProceduralOrbital, OrbitalFrequency> reverseLookUp;

    public void Init()
    {
        selector = new WeightedSelector<ProceduralOrbital>();
        reverseLookUp = new Dictionary<ProceduralOrbital, OrbitalFrequency>();
        foreach (OrbitalFrequency frequency in orbitalFrequencies)
        {
            if (frequency.orbital == null)
            {
                selector.SetDefaultFrequency(frequency.frequency);
            }
            else
            {
                selector[frequency.orbital] = frequency.frequency;
                reverseLookUp[frequency.orbital] = frequency;
            }
        }
    }

    public ProceduralOrbital ChooseOrbital(System.Random random)
    {
        double r = random.NextDouble();
        ProceduralOrbital orbital = selector.ChooseElement(r);
        if (orbital != null)
        {
            // For finite entries each pick lowers that orbital's weight by one. The positive check
            // stops it at zero, so an entry with frequency 2 can be picked twice.
            if (reverseLookUp[orbital].finite && selector[orbital] > 0)
            {
                selector[orbital]--;
            }
        }
        return orbital;
    }
}
