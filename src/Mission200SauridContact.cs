using UnityEngine;
using Edgedar;

/// <summary>
/// Mission with no behaviour of its own beyond the base Mission.
/// </summary>
public class Mission200SauridContact : Mission
{
}
