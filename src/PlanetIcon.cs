/*
 * Marks a planet, sized from its scale times scaleCorrection over SECTOR_SIZE and tinted with its
 * mapTint. The texture switches on exploration state, which is read each frame only from a live
 * planet; icons loaded from data keep the unexplored texture because explored starts false.
 */
using UnityEngine;

public class PlanetIcon : MapIcon
{
    public Texture exploredTexture;
    public Texture unexploredTexture;

    Planet planet;

    public float scaleCorrection = 1.1f;

    bool explored = false;
    Color mapColor = Color.white;

    public override PersistentObject Persistent
    {
        get
        {
            return planet;
        }

        set
        {
            // Does not call base.Persistent; the override returns planet instead.
            planet = (Planet)value;
            InitFromPrefab(planet, planet.Scale);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (planet != null)
            explored = planet.Interactable.IsExplored;

        if(explored){
            visual.material.mainTexture = exploredTexture;
        }else{
            visual.material.mainTexture = unexploredTexture;
        }

        

    }

    public override void LoadFromData(SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab)
    {
        base.LoadFromData(sectorCoord, data, prefab);
        Planet planetPrefab = (Planet)prefab;
        PlanetData planetData = (PlanetData)data;
        InitFromPrefab(planetPrefab, planetData.scale);
    }

    void InitFromPrefab(Planet planet, float scale)
    {
        // For example, scale 100 with correction 1.1 gives 110 / SECTOR_SIZE.
        float s = scaleCorrection * scale / SuperCoordinates.SECTOR_SIZE;
        visual.transform.localScale = new Vector3(s, s, s);
        mapColor = planet.mapTint;
        Color color = mapColor;
        // Keeps the current alpha so the tint does not jump to full opacity; the base fade
        // continues from there.
        color.a = alpha;
        visual.material.SetColor("_TintColor", color);
    }
}
