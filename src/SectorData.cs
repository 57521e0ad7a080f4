/*
 * Serializable saved state of one sector: its identity, prefab name, encounter table, level, spawn
 * counters and the persistents it contains.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SectorData
{
    public string sectorId;
    public string sectorPrefab;
    public EncounterTable encounterTable;
    public int level = 0;
    public bool initialSpawn = false;
    public float lastSpawnCheck = 0;

    public int wanderingEncounters = 0;

    public List<PersistentData> persistents = new List<PersistentData>();
}
