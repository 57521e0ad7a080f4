/*
 * Builds a sector from a hand-built GameSector on the same object. It takes that sector's save
 * data and gives any persistent lacking an id one made from the data's sector id and prefab name.
 * Navigator gateways are pinned, then the prefab, encounter table and a sector id for this
 * placement are stamped on. The layout's own nexuses become the placeholders, so a ring is
 * generated only when the layout has none.
 */
using UnityEngine;

public class StaticSectorGenerator : SectorGenerator
{
    public override SectorData GenerateSector(string universe, SectorNodePlacement placement, System.Random random)
    {
        GameSector gameSector = GetComponent<GameSector>();
        SectorData sectorData = gameSector.GetSaveData();
        foreach (PersistentData pData in sectorData.persistents)
        {
            if (string.IsNullOrEmpty(pData.persistentId))
            {
                // This uses the sector id read from the save data, since the placement-based id is
                // assigned further down.
                pData.persistentId = PersistentObject.GenerateID(sectorData.sectorId, pData.prefabName);
            }
            if (pData is WarpNexusData)
            {
                WarpNexusData nexus = (WarpNexusData) pData;
                if (nexus.isNavigator)
                {
                    PinNavigator(nexus, universe, placement);
                }
            }
        }
        sectorData.sectorPrefab = gameSector.sectorPrefab;
        sectorData.encounterTable = encounterTable;
        sectorData.sectorId = GameSector.GenerateSectorId(universe, placement.coordinates.x, placement.coordinates.y);
        AddNexusPlaceholders(placement, sectorData, random);
        
        // Visibility runs after the placeholders are added, so any generated ring nexuses get
        // values too.
        CalculateStartingVisibilities(sectorData);
        return sectorData;
    }
}
