/*
 * Ice planet type that inherits diamond-square generation unchanged, adding nothing.
 */
using UnityEngine;

public class IcePlanet : DiamondSquarePlanet
{
}
