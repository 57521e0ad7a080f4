/*
 * Abstract base for a planet body; subclasses supply seeded generation through GenerateFromSeed.
 * Each frame it spins the visual, searches sibling objects for a Star until one is found, and
 * feeds the star's position to the atmosphere shader. Saving copies seed, scale, rotation, level
 * and the PlanetInteractable's anomaly name and scan and survey flags into PlanetData, and loading
 * restores them and then regenerates from the saved seed.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public abstract class Planet : PersistentObject
{
    public Transform visual;
    public Renderer atmosphereRenderer;                 // the planet's atmosphere renderer
    public Color mapTint = Color.white;                 // for representing the planet on the system map
    public Vector3 axis;                                // planet's axis of rotation
    public float rotationPeriod;                        // in real-world seconds
    public List<PlanetEnvironment> environments;

    public int level;                                   // industrial/ecosystem level of the planet
    public int seed;                                    // the planet's random number generator seed

    private Star star;
    private Color atmosphereScatter, atmosphereGlow;
    private PlanetInteractable _interactable;

    /// <summary>
    /// Reads only the x component of the visual's scale, so it assumes uniform scaling, which
    /// LoadFromData applies.
    /// </summary>
    public float Scale { get => visual.transform.localScale.x; }
    /// <summary>
    /// Looks up the PlanetInteractable on the same GameObject on first use and caches it; save and
    /// load both go through it.
    /// </summary>
    public PlanetInteractable Interactable
    {
        get
        {
            if (_interactable == null)
            {
                _interactable = GetComponent<PlanetInteractable>();
            }
            return _interactable;
        }
    }

    #region Unity Methods
    /// <summary>
    /// Caches the atmosphere's starting colours because FindStar overwrites the same material
    /// properties and needs the originals as its lerp source.
    /// </summary>
    private void Awake()
    {
        if (atmosphereRenderer != null)
        {
            atmosphereScatter = atmosphereRenderer.material.GetColor("_Color");
            atmosphereGlow = atmosphereRenderer.material.GetColor("_InnerRingColor");
        }
    }

    protected override void Update()
    {
        base.Update();

        if (star == null)
        {
            FindStar();
        }

        if (star != null && atmosphereRenderer != null)
        {
            int id = Shader.PropertyToID("_SunPos");
            atmosphereRenderer.material.SetVector(id, star.Position);
        }

        // Speed is 360 / rotationPeriod degrees per second, so a period of 10 turns 36 degrees per
        // second; zero or negative periods skip rotation and the division.
        if (rotationPeriod > 0)
        {
            visual.Rotate(axis.normalized * Time.deltaTime * 360 / rotationPeriod);
        }
    }
    #endregion

    #region Own Methods
    public abstract void GenerateFromSeed(int seed);
    #endregion

    #region ISaveable Methods
    public override PersistentData GetSaveData()
    {
        PlanetData data = new PlanetData();
        PopulateDefaultSave(data);

        data.seed = seed;
        data.scale = visual.transform.localScale.x;
        data.rotationPeriod = rotationPeriod;
        data.level = level;
        if (Interactable.anomaly != null)
        {
            data.anomaly = Interactable.anomaly.name;
        }
        data.scanned = Interactable.IsScanned;
        data.surveyed = Interactable.IsSurveyed;

        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);

        PlanetData planetData = (PlanetData)data;

        // Only one scale value is saved, so it is applied to all three axes.
        visual.transform.localScale = new Vector3(planetData.scale, planetData.scale, planetData.scale);
        rotationPeriod = planetData.rotationPeriod;
        level = planetData.level;
        // An empty name means no anomaly was saved; an unknown name makes GetAnomaly return null.
        if (!string.IsNullOrEmpty(planetData.anomaly))
        {
            Interactable.anomaly = AnomalyManager.GetAnomaly(planetData.anomaly);
        }
        Interactable.IsScanned = planetData.scanned;
        Interactable.IsSurveyed = planetData.surveyed;

        // Generation runs last, after every saved field has been restored.
        seed = planetData.seed;
        GenerateFromSeed(seed);
    }

    #endregion

    [Button(ButtonSizes.Small)]
    public void RandomSeedTest()
    {
        // Random.Range with int arguments excludes the maximum, so seeds fall from 0 to
        // int.MaxValue - 1.
        seed = Random.Range(0, int.MaxValue);
        GenerateFromSeed(seed);
    }

    public void FindStar()
    {
        foreach (Transform child in transform.parent)
        {
            star = child.GetComponent<Star>();
            if (star != null)
            {
                // turn off the atmosphere as we get farther from the sun
                float ratio = 1;
                float dist = Vector3.Distance(star.Position, Position);
                // Example: with a light range of 100 and a distance of 25, ratio is 0.25 and the
                // colours move a quarter of the way to black; at or beyond the range ratio stays 1
                // and they are fully black.
                if (dist < star.planetLight.range)
                {
                    ratio = dist / star.planetLight.range;
                }

                // fade out the atmosphere
                if (atmosphereRenderer != null)
                {
                    Color colour = Color.Lerp(atmosphereScatter, Color.black, ratio);
                    atmosphereRenderer.material.SetColor("_Color", colour);
                    Color innerRing = Color.Lerp(atmosphereGlow, Color.black, ratio);
                    atmosphereRenderer.material.SetColor("_InnerRingColor", innerRing);
                }
                break;
            }
        }

    }
}
