/*
 * Inherits DiamondSquarePlanet unchanged, giving terrestrial planets their own component type.
 */
using UnityEngine;

public class TerrestrialPlanet : DiamondSquarePlanet
{
}
