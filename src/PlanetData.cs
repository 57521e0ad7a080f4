/*
 * Save record filled by Planet.GetSaveData and restored by Planet.LoadFromData.
 */
using System;

[Serializable]
public class PlanetData : PersistentData
{
    public int seed;
    public float scale;
    public float rotationPeriod;
    public int level;
    public string anomaly;
    public bool scanned;
    public bool surveyed;
}
