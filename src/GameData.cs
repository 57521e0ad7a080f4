/*
 * Serializable save snapshot that bundles save metadata, the player, all sectors, technology,
 * lore, anomaly and mission state. Its permanent lookup is built from the sectors' persistents by
 * RegisterPermanents, which must run before GetPermanent because the dictionary is null until
 * then. Sectors are kept in a list matched by sectorId.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameData
{
    public string saveName;
    public string gameVersion;
    /// <summary>
    /// Local clock ticks (100-nanosecond units), set by SetTimestamp just before each save.
    /// </summary>
    public long saveTimestamp;
    public float gameTime;

    /// <summary>
    /// Private and never assigned by a serializer's defaults, so after loading it is rebuilt by
    /// RegisterPermanents instead of being stored in the save.
    /// </summary>
    private Dictionary<string,PersistentData> permanentLookUp;

    public bool saved = false;
    public PlayerData playerData = new PlayerData();
    public List<SectorData> sectors = new List<SectorData>();
    public TechnologyData technologyData = new TechnologyData();
    public List<Lore> loreData = new List<Lore>();
    public AnomalyManagerData anomalyManagerData = new AnomalyManagerData();


    public MissionManagerData missionManagerData = new MissionManagerData();

    public GameData()
    {

    }

    public void SetTimestamp()
    {
        saveTimestamp = System.DateTime.Now.Ticks;
    }

    public void RegisterPermanents()
    {
        // Rebuilt from scratch on each call, so entries from a previous snapshot do not survive.
        permanentLookUp = new Dictionary<string, PersistentData>();
        foreach(SectorData sector in sectors)
        {
            foreach(PersistentData persistent in sector.persistents)
            {
                if(persistent.permanent)
                {
                    if(permanentLookUp.ContainsKey(persistent.persistentId))
                    {
                        UnityEngine.Debug.LogWarning("Duplicate persistent in permanent lookup: "+persistent.persistentId);
                        // The first permanent with a given id, in sector order, wins; later copies
                        // are only logged.
                        continue;
                    }
                    permanentLookUp[persistent.persistentId] = persistent;
                }
            }
        }
    }

    public PersistentData GetPermanent(string persistentId)
    {
        permanentLookUp.TryGetValue(persistentId,out PersistentData persistentData);
        if(persistentData == null)
        {
            UnityEngine.Debug.LogWarning("Unable to find '"+persistentId+"' in lookup");
        }
        return persistentData;
    }

    public void SetSectorData(SectorData sectorData)
    {
        // Ends as the index of the last match, so with duplicate sector ids only the last one is
        // replaced and the earlier ones stay in the list.
        int index = -1;
        for (int i=0;i<sectors.Count;i++)
        {
            SectorData data = sectors[i];
            if(data.sectorId == sectorData.sectorId)
            {
                if(index >= 0)
                {
                    UnityEngine.Debug.LogWarning("Duplicate sector scenes found.");
                }
                index = i;
            }
        }
        if(index >=0)
        {
            sectors[index] = sectorData;
        } else
        {
            sectors.Add(sectorData);
        }
    }

    /// <summary>
    /// Returns the first sector with a matching id, or null when none matches.
    /// </summary>
    public SectorData GetSectorData(String sectorId)
    {
        foreach (SectorData data in sectors)
        {
            if (data.sectorId == sectorId)
            {
                return data;
            }
        }
        return null;
    }
}
