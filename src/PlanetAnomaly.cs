using UnityEngine;

/// <summary>
/// Data about an encounter on a planet
/// </summary>
[CreateAssetMenu(fileName = "Planet Anomaly", menuName = "Planet Anomaly")]
public class PlanetAnomaly : ScriptableObject, ISaveable<AnomalyData>
{
    public Discovery scanDiscovery;            // what do you learn from scanning?
    public bool surfaceEncounter;               // should we survey it?

    public Sprite image;
    /// <summary>
    /// NonSerialized keeps the visit count out of the asset; it is restored only through
    /// LoadFromData.
    /// </summary>
    [System.NonSerialized] public int visits = 0;// how many times it's been visited
    public PlanetEnvironment environment;       // which tile set to use

    public bool procedural = true;
    public int minOccurrences = 1;              // min times it appears in a star system
    public int maxOccurrences = 1;              // max times it appears in a star system

    /// <summary>
    /// An anomaly fits a planet only if the planet has none yet and the prefab lists the anomaly's
    /// environment.
    /// </summary>
    public bool IsValidForPlanet(PlanetData planetData, Planet planetPrefab)
    {            
        if(!string.IsNullOrEmpty(planetData.anomaly))
        {
            return false;
        }

        if (!planetPrefab.environments.Contains(environment))
        {
            return false;
        }

        return true;
    }

    #region ISaveable Methods
    public AnomalyData GetSaveData()
    {
        AnomalyData data = new AnomalyData
        {
            anomalyName = name,
            visits = visits
        };
        return data;
    }

    public void LoadFromData(AnomalyData data)
    {
        visits = data.visits;
    }
    #endregion
}

/// <summary>
/// Describes an effect that a planet anomaly has on Commodities.
/// </summary>
[System.Serializable]
public class CommodityEffect
{
    public Commodity commodity;
    public int minValue;
    public int maxValue;
}

[System.Serializable]
public class AnomalyData
{
    public string anomalyName;
    public int visits;
}
