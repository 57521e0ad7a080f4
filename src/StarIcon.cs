/*
 * Marks a star, sized from scale over SECTOR_SIZE and tinted with the star's mapTint. The same
 * setup runs for saved data and for live binding.
 */
using UnityEngine;

public class StarIcon : MapIcon
{
    Star star;
    public float scale = 50f;

    public override PersistentObject Persistent
    {
        get
        {
            return star;
        }

        set
        {
            // A non-Star value is logged and ignored, leaving any previous star in place.
            if (value is Star)
            {
                star = (Star)value;
                InitFromPrefab(star);
            }
            else
            {
                Debug.LogError(value + " was not a star");
            }
        }
    }

    public override void LoadFromData(SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab)
    {
        base.LoadFromData(sectorCoord, data, prefab);
        // Unlike the setter, this direct cast throws on a non-Star prefab.
        Star starPrefab = (Star)prefab;
        InitFromPrefab(starPrefab);
    }

    void InitFromPrefab(Star star)
    {
        float s = scale / SuperCoordinates.SECTOR_SIZE;
        visual.transform.localScale = new Vector3(s, s, s);
        visual.GetComponent<Renderer>().material.SetColor("_TintColor", star.mapTint);
    }
}
