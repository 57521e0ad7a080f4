/*
 * Base for sector generators: subclasses build SectorData in GenerateSector and share helpers for
 * nexus placeholders, navigator pinning and starting visibility. AddNexusPlaceholders records the
 * sector's nexuses on the placement so SectorNodePlacement.ReifyConnections can later pair them.
 * CalculateStartingVisibilities reads every persistent's position, so it belongs after all
 * persistents are added.
 */
using System.Collections.Generic;
using UnityEngine;

/// 
///   Imlement to inject sector generation into the universe generator
///   
public abstract class SectorGenerator : MonoBehaviour
{
    public List<PlanetAnomaly> anomalies;

    public EncounterTable encounterTable = EncounterTable.NONE;
    
    /// <summary>
    /// Radius of the generated nexus ring around the placement center, and the length of
    /// GetNexusLocalPosition results.
    /// </summary>
    public float nexusDistance = 1000F;

    public virtual float MaxRadius
    {
        get { return 1000; }
    }

    public abstract SectorData GenerateSector(string universe, SectorNodePlacement placement, System.Random random);

    /// <summary>
    /// A navigator gateway placed by hand points at its own spot and is marked used, so pairing
    /// skips it and unused-nexus pruning keeps it.
    /// </summary>
    protected static void PinNavigator(WarpNexusData nexus, string universe, SectorNodePlacement placement)
    {
        nexus.used = true;
        // The destination is this sector's own coordinates plus the nexus's local x and z.
        nexus.destination = new SuperCoordinates(universe, placement.coordinates.x, placement.coordinates.y, nexus.x, nexus.z);
    }

    protected void AddNexusPlaceholders(SectorNodePlacement placement, SectorData sectorData, System.Random random, int total = 8)
    {
        // The list is replaced on every call, so only this sector data's nexuses become
        // placeholders.
        placement.nexusPlaceholders = new List<WarpNexusData>();

        int currentNexusCount = 0;
        foreach (PersistentData pd in sectorData.persistents)
        {
            if (pd is WarpNexusData)
            {
                placement.nexusPlaceholders.Add((WarpNexusData) pd);
                currentNexusCount++;
            }
        }

        // Existing nexuses, such as those from a static layout, are the only placeholders; no ring
        // is generated.
        if (currentNexusCount > 0)
        {
            // Don't duplicate nexus if some are already placed
            return;
        }

        WarpNexus nexusPrefab = PersistentFactory.GetPrefab("Warp Nexus") as WarpNexus;
        if (nexusPrefab == null)
        {
            Debug.LogError("Factory failed to provide Warp Nexus");
            return;
        }

        // The ring starts one step after a random angle. With total 8 the nexuses sit 45° apart at
        // nexusDistance from placement.center.
        float angle = (float)(random.NextDouble() * Mathf.PI * 2);
        for (int i = 0; i < total; i++)
        {
            angle += (Mathf.PI * 2) / total;
            WarpNexusData nexusData = nexusPrefab.GetSaveData() as WarpNexusData;
            nexusData.persistentId = PersistentObject.GenerateID(sectorData.sectorId, nexusPrefab.prefabName);
            nexusData.x = placement.center.x + Mathf.Cos(angle)*nexusDistance;        
            nexusData.z = placement.center.z + Mathf.Sin(angle)*nexusDistance;        
            sectorData.persistents.Add(nexusData);
            placement.nexusPlaceholders.Add(nexusData);
        }
    }

    /// <summary>
    /// Two passes: first gather every visibility modifier with its x/z position, then set each
    /// visible persistent's visibility.
    /// </summary>
    protected void CalculateStartingVisibilities(SectorData sectorData)
    {
        Dictionary<IVisibilityModifier, Vector3> visibilityPositionLookUp = new Dictionary<IVisibilityModifier, Vector3>();
        // Find visibility modifiers first so we can accurately calculate visibilities of all other persistents
        foreach (PersistentData pd in sectorData.persistents)
        {
            PersistentObject p = PersistentFactory.GetPrefab(pd.prefabName);
            if (p is IVisibilityModifier)
            {
                IVisibilityModifier modifier = (IVisibilityModifier) p;
                Vector3 pos = new Vector3(pd.x, 0, pd.z);
                visibilityPositionLookUp[modifier] = pos;
            }
        }
        
        foreach (PersistentData pd in sectorData.persistents)
        {
            PersistentObject p = PersistentFactory.GetPrefab(pd.prefabName);
            if (p == null)
            {
                Debug.LogWarning("Failed to get prefab " + pd.prefabName);
                continue;
            }
            Visible visible = p.GetComponent<Visible>();
            if (visible != null)
            {
                // Visibility is the base value plus every modifier's contribution at its distance.
                // Example: base 5 and one modifier giving -2 at 300 units yields 3.
                pd.lastVisibility = visible.baseVisibility;
                foreach (KeyValuePair<IVisibilityModifier, Vector3> pair in visibilityPositionLookUp)
                {
                    float distance = Vector3.Distance(new Vector3(pd.x, 0, pd.z), pair.Value);
                    pd.lastVisibility += pair.Key.GetModifierAt(distance);
                }
            }
        }   
    }

    /// <summary>
    /// True when the two cells differ by at most one on each axis, which includes the same cell.
    /// </summary>
    private bool IsAdjacent(SectorNodePlacement p1, SectorNodePlacement p2)
    {
        int dx = p1.coordinates.x - p2.coordinates.x;
        int dy = p1.coordinates.y - p2.coordinates.y;
        if (Mathf.Abs(dx) > 1 || Mathf.Abs(dy) > 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Grid direction mapped onto x/z and scaled to nexusDistance. Example: (0,0) to (1,1) gives
    /// about (707,0,707) with the default 1000. Equal coordinates normalize to a zero vector.
    /// </summary>
    protected Vector3 GetNexusLocalPosition(SectorCoordinates sectorStart, SectorCoordinates sectorEnd)
    {
        float dx = sectorEnd.x - sectorStart.x;
        float dz = sectorEnd.y - sectorStart.y; // using z rather than y but keeping x&y to use sector coords
        Vector3 diff = new Vector3(dx, 0, dz).normalized;
        return diff*nexusDistance;
    }
}
