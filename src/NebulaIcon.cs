/*
 * Sizes and tints a nebula marker so its diameter, 2 * maxRange * mapCorrection, is expressed in
 * sector units. It is applied both when saved NebulaData loads and when a live Nebula binds.
 */
using UnityEngine;

public class NebulaIcon : MapIcon
{
    Nebula nebula;
    public float mapCorrection = 1f;

    public override PersistentObject Persistent
    {
        get
        {
            return base.Persistent;
        }

        set
        {
            // The cast throws if the value is not a Nebula.
            nebula = (Nebula)value;
            InitFromPrefab(nebula, nebula.maxRange);
            base.Persistent = value;
        }
    }


    public override void LoadFromData(SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab)
    {
        base.LoadFromData(sectorCoord, data, prefab);
        Nebula nebulaPrefab = (Nebula)prefab;
        NebulaData nebulaData = (NebulaData)data;
        InitFromPrefab(nebulaPrefab, nebulaData.maxRange);
    }

    void InitFromPrefab(Nebula nebula, float maxRange)
    {

        visual.GetComponent<Renderer>().material.SetColor("_TintColor", nebula.mapTint);
        // For example, maxRange 500 and mapCorrection 1 give 1000 / SECTOR_SIZE.
        float scale = 2f * maxRange * mapCorrection / SuperCoordinates.SECTOR_SIZE;
        visual.transform.localScale = new Vector3(scale, scale, scale);
    }
}
