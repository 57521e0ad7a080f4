/*
 * Pairs a commodity with an integer amount; ship code uses lists of these for starting stock and
 * for saved counts.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

[Serializable]
public struct CommodityQuantity
{
    public Commodity commodity;
    public int quantity;

    public CommodityQuantity(Commodity commodity, int amount)
    {
        this.commodity = commodity;
        quantity = amount;
    }

}
