using UnityEngine;

// For setting up orbitals in the world
public enum OrbitType
{
    // Test
    PLANET_TEST = 10,

    // Main 0100
    MAIN_INNER = 100,
    MAIN_HABITABLE = 110,
    MAIN_OUTER = 120,

    // Nebula 0200
    NEBULA = 200,
    NEBULA_STORM = 210,
    NEBULA_BLUE = 220,
    NEBULA_RUST = 230,
    NEBULA_SUNSET = 240,
}
