/*
 * Base for components that produce a sector's core data, with a default radius of 1000.
 */
using UnityEngine;

public abstract class ProceduralCore : MonoBehaviour
{
    public virtual float Radius { get { return 1000; } }
    public abstract PersistentData GenerateCore(SectorNodePlacement placement, string sectorId, System.Random random);
}
