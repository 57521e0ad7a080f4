/*
 * Enum of commodity kinds, spaced in numeric groups with fuel, crew, food, missiles, metals and
 * research points.
 */
using UnityEngine;

public enum Commodity
{
    FUEL = 100,

    CREW = 200,
    FOOD = 250,

    MISSILES = 300,

    TITANIUM = 1000,
    NEUTRONIUM = 1100,
    ADAMANTINE = 1200,
    CHIRALITE = 1300,
    PLATINUM = 1400,
    YTTRIUM = 1500,
    GOLD = 1600,
    COBALT_60 = 1700,

    RESEARCH_POINTS = 5000,
}
