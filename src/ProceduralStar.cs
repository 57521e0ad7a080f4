/*
 * Generates star save data with an ID built from the sector ID and the star's prefab name,
 * positioned at the placement's center.
 */
using UnityEngine;

public class ProceduralStar : ProceduralCore
{
    Star _star;

    Star Star
    {
        get
        {
            if (_star == null)
            {
                _star = GetComponent<Star>();
            }

            return _star;
        }
    }

    public override PersistentData GenerateCore(SectorNodePlacement placement, string sectorId, System.Random random)
    {
        StarData data = Star.GetSaveData() as StarData;

        data.persistentId = PersistentObject.GenerateID(sectorId, Star.prefabName);

        data.x = placement.center.x;
        data.z = placement.center.z;

        return data;
    }
}
