/*
 * Serializable pairing of a ProceduralOrbital with an integer frequency and finite flag.
 */
using UnityEngine;

[System.Serializable]
public struct OrbitalFrequency
{
    public ProceduralOrbital orbital;
    public int frequency;
    public bool finite;
}
