/*
 * Serializable container for a ship's commodity counts as saved and loaded.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ShipCommodityData
{
    public List<CommodityQuantity> resources = new List<CommodityQuantity>();
}
