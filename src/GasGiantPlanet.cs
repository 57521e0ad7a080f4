/*
 * Gives a gas giant its own copy of its renderer material, all at once when called. The copy gets
 * random horizontal offsets for the low and high textures and tints sampled from the lower and
 * upper atmosphere gradients. Every value is drawn in a fixed order from one System.Random seeded
 * with the seed.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

public class GasGiantPlanet : Planet
{
    private Material localPlanetMaterial;
    public Gradient upperAtmosphere;
    public Gradient lowerAtmosphere;
    
    public override void GenerateFromSeed(int seed)
    {
        Renderer visualRend = visual.GetComponent<Renderer>();
        localPlanetMaterial = new Material(visualRend.sharedMaterial);
        System.Random rand = new System.Random(seed);

        Vector2 lowOffset = new Vector2((float) rand.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_LowTexture", lowOffset);

        Vector2 upperOffset = new Vector2((float) rand.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_HighTexture", upperOffset);

        // Tints are drawn after the two offsets, so reordering these calls changes which colour a
        // given seed produces.
        Color tint = upperAtmosphere.Evaluate((float) rand.NextDouble());
        localPlanetMaterial.SetColor("_HighTint", tint);

        Color lowTint = lowerAtmosphere.Evaluate((float)rand.NextDouble());
        localPlanetMaterial.SetColor("_LowTint", lowTint);

        visualRend.sharedMaterial = localPlanetMaterial;
    }
}
