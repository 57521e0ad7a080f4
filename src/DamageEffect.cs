/*
 * Serializable pairing of a health threshold with a particle system.
 */
using UnityEngine;

[System.Serializable]
public struct DamageEffect
{
    public float minHealth;
    public ParticleSystem particleSystem;
}
