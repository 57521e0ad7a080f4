using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a GameObject whos components have an effect on the stats of a ship.
/// </summary>
public interface IStatModifier
{
    /// <summary>
    /// Lists the stats this object changes, each read with GetModifier.
    /// </summary>
    List<Stat> GetModifies();
    int GetModifier(Stat stat);
    int GetModifier(Stat stat, Vector3 coordinates);
}
