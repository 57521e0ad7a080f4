/*
 * Keeps a ship's commodity counts in a dictionary, seeded from startingResources in Start and
 * readable or writable per commodity. A commodity with no entry reads as zero. Saving copies the
 * counts into a ShipCommodityData list. Loading clears the dictionary and refills it from such a
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipCommodities : MonoBehaviour, IPersistentComponent, ISaveable<object>
{
    Dictionary<Commodity, int> resources = new Dictionary<Commodity, int>();

    public List<CommodityQuantity> startingResources;

    #region Accessors
    public int Crew {
        get {
            return GetCurrent(Commodity.CREW);
        }
        set {
            resources[Commodity.CREW] = value;
        }
    }

    public int Missiles
    {
        get
        {
            return GetCurrent(Commodity.MISSILES);
        }
        set
        {
            resources[Commodity.MISSILES] = value;
        }
    }
    #endregion

    // Use this for initialization
    void Start () {
        if (startingResources != null) {
            foreach (CommodityQuantity comQuant in startingResources)
            {
                // If startingResources lists the same commodity twice, the later entry wins.
                resources[comQuant.commodity] = comQuant.quantity;
            }
        }
	}

    public int GetCurrent(Commodity resource) {
        int current = 0;
        resources.TryGetValue(resource, out current);
        return current;
    }

    public void SetCurrent(Commodity resource, int amount)
    {
        resources[resource] = amount;
    }

    /// <summary>
    /// A missing commodity starts from zero, so Adjust(x, 5) stores 5. The result is not clamped,
    /// so it can go negative.
    /// </summary>
    public void Adjust(Commodity resource, int delta) {
        int current = 0;
        resources.TryGetValue(resource, out current);
        current += delta;
        resources[resource] = current;
    }

    public object GetSaveData()
    {
        ShipCommodityData data = new ShipCommodityData();
        foreach(KeyValuePair<Commodity, int> quantity in resources) {
            data.resources.Add(new CommodityQuantity(quantity.Key, quantity.Value));
        }
        return data;
    }

    public void LoadFromData(object data)
    {
        // Expects a ShipCommodityData, and any other type throws InvalidCastException at this
        // cast.
        ShipCommodityData commodityData = (ShipCommodityData)data;
        resources.Clear();
        foreach (CommodityQuantity commodity in commodityData.resources) {
            resources[commodity.commodity] = commodity.quantity;
        }
    }
}
