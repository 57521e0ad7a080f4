/*
 * Scene object for one sector that converts its live contents to and from SectorData. LoadFromData
 * copies the sector fields, destroys the current children, then recreates each saved persistent
 * through GameWorld.LoadPersistent and parents it under this transform. GetSaveData walks the
 * children back out into a new SectorData, skipping children without a PersistentObject, dead ones
 * and ones without a prefab name. The [NonSerialized] fields are not stored in the scene or
 * prefab; their values arrive through SectorData.
 */
using System;
using UnityEngine;

public class GameSector : MonoBehaviour, ISaveable<SectorData>
{
    [NonSerialized]
    private EncounterTable encounterTable;
    public int level;

    public string sectorId;

    [NonSerialized]
    public float lastSpawnCheck = 0;

    [NonSerialized]
    public int wanderingEncounters = 0;

    private SuperCoordinates _center;

    public EncounterTable EncounterTable
    {
        get { return encounterTable; }
    }

    /// <summary>
    /// Joins the parts with underscores: universe "main" at 3, -2 gives "sector_main_3_-2".
    /// </summary>
    public static string GenerateSectorId(string universe, int ux, int uy)
    {
        return "sector_" + universe + "_" + ux + "_" + uy;
    }
    public SuperCoordinates SuperCoordinates
    {
        get
        {
            // Computed lazily from sectorId and cached; it is recomputed only while the cache is
            // null or has an empty universe.
            if (_center == null || string.IsNullOrEmpty(_center.universe))
            {
                _center = SuperCoordinates.FromSectorId(sectorId);
            }
            return _center;
        }
    }

    bool initialEncounter;

    public bool HasInitialEncounter
    {
        get { return initialEncounter; }
        set { initialEncounter = value; }
    }

    /// <summary>
    /// The GameObject's name, the same value GetSaveData stores as sectorPrefab.
    /// </summary>
    public string sectorPrefab
    {
        get { return name; }
    }

    public void ClearSector()
    {
        //Clear all potential sub encounters
        foreach (Transform child in this.transform)
        {
            // Destroy only takes effect at the end of the frame, so each child is deactivated
            // first to stop it running in the meantime.
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
    }


    public void LoadFromData(SectorData data)
    {
        sectorId = data.sectorId;
        level = data.level;
        encounterTable = data.encounterTable;
        wanderingEncounters = data.wanderingEncounters;
        lastSpawnCheck = data.lastSpawnCheck;

        // Clearing happens before loading, so only the old children are removed and the newly
        // loaded ones survive.
        ClearSector();

        foreach (PersistentData persistentData in data.persistents)
        {
            PersistentObject child = GameWorld.LoadPersistent(persistentData);
            // A persistent that fails to load is logged and skipped, and the rest of the sector
            // still loads.
            if (child == null)
            {
                Debug.LogError("Failed to load persistent " + persistentData.name);
                continue;
            }
            child.transform.parent = this.transform;
        }
    }

    public SectorData GetSaveData()
    {
        SectorData data = new SectorData();
        data.sectorId = sectorId;
        data.sectorPrefab = gameObject.name;
        data.encounterTable = encounterTable;
        data.level = level;
        data.wanderingEncounters = wanderingEncounters;
        data.lastSpawnCheck = lastSpawnCheck;
        foreach (Transform child in this.transform)
        {
            PersistentObject persist = child.GetComponent<PersistentObject>();
            if (persist == null)
            {
                Debug.LogWarning("Child of Sector missing PersistentObject");
                continue;
            }

            if (!persist.IsAlive) // dead things can't be saved
            {
                continue;
            }
            PersistentData pdata = persist.GetSaveData();
            // An entry without a prefab name is dropped and logged, not saved.
            if (string.IsNullOrEmpty(pdata.prefabName))
            {
                Debug.LogWarning("Persistent Object failed to define prefab name");
                continue;
            }
            data.persistents.Add(persist.GetSaveData());
        }


        return data;
    }

}
