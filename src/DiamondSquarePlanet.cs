/*
 * Builds a planet's surface look from a seed. A diamond-square height grid is averaged into a
 * texture: the colour comes from elevationKey and the alpha holds the height. That texture goes
 * onto a copy of the renderer's material, along with a sea level placed between the lowest and
 * highest heights, optional random tints and random horizontal texture offsets. GenerateFromSeed
 * only stores the seed and queues DeferredGeneration with GameTaskManager, so the material is
 * replaced after that call returns. ImmediateGeneration runs the same steps at power 8 in one
 * call, while the deferred path uses power 9. Every draw in these methods comes from one
 * System.Random seeded with the seed.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

public class DiamondSquarePlanet : Planet
{
    public Texture2D thermalMap;
    public Gradient elevationKey;

    public Renderer thermalDebug;

    /// <summary>
    /// Lowest and highest averaged heights of the last generated map, written after the pixel loop
    /// and shown read-only in the inspector.
    /// </summary>
    [ReadOnly]
    public float lowElevation;
    [ReadOnly]
    public float highElevation;
    
    public Gradient baseTintRange;
    public Gradient lowTintRange;
    public Gradient midTintRange;
    public Gradient highTintRange;

    /// <summary>
    /// These bound a fraction, not a height: the sea level is later lerped between the map's lowest
    /// and highest heights by a value drawn between these two.
    /// </summary>
    public float minSeaLevel = 0;
    public float maxSeaLevel = 1;

    [ReadOnly]
    public float seaLevel = 0;

    /// <summary>
    /// A set flag samples its tint gradient and also consumes one random draw, which shifts every
    /// later draw, including the texture offsets.
    /// </summary>
    public bool randomBaseTint = false;
    public bool randomLowTint = false;
    public bool randomMidTint = false;
    public bool randomHighTint = false;

    /// <summary>
    /// Per-planet copy of the renderer's material, so setting textures and colours here leaves the
    /// material it was copied from unchanged.
    /// </summary>
    private Material localPlanetMaterial;

    public override void GenerateFromSeed(int seed)
    {
        // DeferredGeneration takes no arguments and reads this field, so the seed has to be stored
        // before the task is queued.
        this.seed = seed;
        GameTaskManager.AddTask(DeferredGeneration, 0, 0.5f);
    }

    private void ImmediateGeneration(int seed)
    {
        Renderer visualRend = visual.GetComponent<Renderer>();
        // The copy is edited first and assigned back to the renderer only at the end.
        localPlanetMaterial = new Material(visualRend.sharedMaterial);

        // Grid for power 8 is 2^8+1 = 257 samples per side, giving a 256 pixel texture after
        // averaging.
        int power = 8;

        System.Random rand = new System.Random(seed);
        var thermals = DiamondSquare.Create(power, rand, 0.5f);

        // The texture side is 2^power, one less than the sample grid side, because each pixel
        // covers the cell between four neighbouring samples.
        int size = (int) Mathf.Pow(2, power);

        thermalMap = new Texture2D(size, size);

        // The bounds start inverted, so any height in the 0 to 1 range replaces both on its first
        // comparison.
        float minHeight = 1;
        float maxHeight = 0;

        for (int y = 1; y <= size; y++)
        {
            for (int x = 1; x <= size; x++)
            {
                // Each pixel is the mean of the four samples at its cell corners; for x = 1, y = 1
                // that is the samples at (0,0), (1,0), (0,1) and (1,1), written to pixel (0,0).
                float height = (thermals[x - 1, y - 1]
                                + thermals[x, y - 1]
                                + thermals[x - 1, y]
                                + thermals[x, y]
                               ) / 4;

                Color evaluation = elevationKey.Evaluate(height);
                // Alpha is overwritten with the averaged height, keeping elevation in the texture
                // alongside the key colour.
                evaluation.a = height;
                thermalMap.SetPixel(x - 1, y - 1, evaluation);
                if (height > maxHeight)
                {
                    maxHeight = height;
                }

                if (height < minHeight)
                {
                    minHeight = height;
                }
            }
        }

        // Apply uploads the SetPixel changes; without it the material would sample texture data
        // that lacks them.
        thermalMap.Apply();

        localPlanetMaterial.SetTexture("_TerrainMap", thermalMap);
        lowElevation = minHeight;
        highElevation = maxHeight;

        // Example: with heights from 0.2 to 0.8 and a drawn fraction of 0.25, the sea level is 0.2
        // + 0.25 × 0.6 = 0.35.
        float seaLevelLerp = UniverseGenerator.Range(minSeaLevel, maxSeaLevel, rand);
        seaLevel = Mathf.Lerp(minHeight, maxHeight, seaLevelLerp);

        localPlanetMaterial.SetFloat("_Oceans", seaLevel);

        if (randomBaseTint)
        {
            Color tint = baseTintRange.Evaluate((float) rand.NextDouble());
            localPlanetMaterial.SetColor("_BaseTint", tint);
        }

        if (randomLowTint)
        {
            Color tint = lowTintRange.Evaluate((float) rand.NextDouble());
            localPlanetMaterial.SetColor("_LowTint", tint);
        }

        if (randomMidTint)
        {
            Color tint = midTintRange.Evaluate((float) rand.NextDouble());
            localPlanetMaterial.SetColor("_MidTint", tint);
        }
        
        if (randomHighTint)
        {
            Color tint = highTintRange.Evaluate((float) rand.NextDouble());
            localPlanetMaterial.SetColor("_HighTint", tint);
        }

            // Each offset shifts its texture horizontally by a random fraction in [0, 1) and keeps
            // the vertical offset at 0; these six draws are unconditional and come after any tint
            // draws.
            Vector2 baseOffset = new Vector2((float) rand.NextDouble(), 0);
            localPlanetMaterial.SetTextureOffset("_Base", baseOffset);

            Vector2 lowOffset = new Vector2((float) rand.NextDouble(), 0);
            localPlanetMaterial.SetTextureOffset("_LowTexture", lowOffset);

            Vector2 midOffset = new Vector2((float) rand.NextDouble(), 0);
            localPlanetMaterial.SetTextureOffset("_MidTexture", midOffset);

            Vector2 upperOffset = new Vector2((float) rand.NextDouble(), 0);
            localPlanetMaterial.SetTextureOffset("_HighTexture", upperOffset);

            Vector2 cloud1Offset = new Vector2((float) rand.NextDouble(), 0);
            localPlanetMaterial.SetTextureOffset("_Cloud1", cloud1Offset);

            Vector2 cloud2Offset = new Vector2((float) rand.NextDouble(), 0);
            localPlanetMaterial.SetTextureOffset("_Cloud2", cloud2Offset);
        
        visualRend.sharedMaterial = localPlanetMaterial;

        if (thermalDebug != null)
        {
            thermalDebug.sharedMaterial.mainTexture = thermalMap;
        }
    }

    /// <summary>
    /// Runs the same steps as ImmediateGeneration at power 9, giving a 512 by 512 texture from a
    /// grid of 513 samples per side, split into steps by the yields.
    /// </summary>
    IEnumerable DeferredGeneration()
    {
        Renderer visualRend = visual.GetComponent<Renderer>();
        localPlanetMaterial = new Material(visualRend.sharedMaterial);

        int power = 9;

        System.Random rand = new System.Random(seed);
        var thermals = DiamondSquare.Create(power, rand, 0.5f);

        // The first pause comes right after the height grid is built, before any texture work.
        yield return true;

        int size = (int) Mathf.Pow(2, power);

        thermalMap = new Texture2D(size, size);

        float minHeight = 1;
        float maxHeight = 0;

        for (int y = 1; y <= size; y++)
        {
            for (int x = 1; x <= size; x++)
            {
                float height = (thermals[x - 1, y - 1]
                                + thermals[x, y - 1]
                                + thermals[x - 1, y]
                                + thermals[x, y]
                               ) / 4;

                Color evaluation = elevationKey.Evaluate(height);
                evaluation.a = height;
                thermalMap.SetPixel(x - 1, y - 1, evaluation);
                if (height > maxHeight)
                {
                    maxHeight = height;
                }

                if (height < minHeight)
                {
                    minHeight = height;
                }
            }

            // Yielding after every row spreads the 512 rows over 512 further steps of whatever
            // advances the enumerator.
            yield return true;
        }

        thermalMap.Apply();

        localPlanetMaterial.SetTexture("_TerrainMap", thermalMap);
        lowElevation = minHeight;
        highElevation = maxHeight;

        float seaLevelLerp = UniverseGenerator.Range(minSeaLevel, maxSeaLevel, rand);
        seaLevel = Mathf.Lerp(minHeight, maxHeight, seaLevelLerp);

        localPlanetMaterial.SetFloat("_Oceans", seaLevel);

        if (randomBaseTint)
        {
            Color tint = baseTintRange.Evaluate((float) rand.NextDouble());
            localPlanetMaterial.SetColor("_BaseTint", tint);
        }

        if (randomLowTint)
        {
            Color tint = lowTintRange.Evaluate((float) rand.NextDouble());
            localPlanetMaterial.SetColor("_LowTint", tint);
        }

        if (randomMidTint)
        {
            Color tint = midTintRange.Evaluate((float) rand.NextDouble());
            localPlanetMaterial.SetColor("_MidTint", tint);
        }

        if (randomHighTint)
        {
            Color tint = highTintRange.Evaluate((float) rand.NextDouble());
            localPlanetMaterial.SetColor("_HighTint", tint);
        }

        Vector2 baseOffset = new Vector2((float) rand.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Base", baseOffset);

        Vector2 lowOffset = new Vector2((float) rand.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_LowTexture", lowOffset);

        Vector2 midOffset = new Vector2((float) rand.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_MidTexture", midOffset);

        Vector2 upperOffset = new Vector2((float) rand.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_HighTexture", upperOffset);

        Vector2 cloud1Offset = new Vector2((float) rand.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Cloud1", cloud1Offset);

        Vector2 cloud2Offset = new Vector2((float) rand.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Cloud2", cloud2Offset);
        
        // The renderer switches to the copy only here, after every property on it has been set.
        visualRend.sharedMaterial = localPlanetMaterial;

        if (thermalDebug != null)
        {
            // Points the debug renderer's shared material at the texture object just built.
            thermalDebug.sharedMaterial.mainTexture = thermalMap;
        }

        // The final yield comes after the material swap, ending the sequence.
        yield return null;
    }
}
