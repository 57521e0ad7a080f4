/*
 * Enum of planet environments: rock kinds below 2000, gas kinds from 2000.
 */
using UnityEngine;

public enum PlanetEnvironment
{
    // Rock
    DESERT = 0,
    ROCKY = 200,
    MOUNTAIN = 300,
    TEMPERATE = 400,
    WATER = 500,
    MOON = 600,
    ICE = 700,

    // Gas
    ORANGE_GAS = 2000,
    BLUE_GAS = 2100,
}
