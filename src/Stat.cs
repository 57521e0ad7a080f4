using UnityEngine;

/// <summary>
/// Stats ending in _100 hold hundredths, so 150 means 1.5 units.
/// </summary>
public enum Stat
{
    // Base stats
    ARMOR = 100, // 0 to 100
    ENERGY_RESERVES = 200,
    ENERGY_PRODUCTION_100 = 210, // 100ths of a unit per sec
    
    // Bullet stats
    PLASMA_DAMAGE = 310,
    PLASMA_SPEED = 320,
    PLASMA_RANGE = 330,
    PLASMA_ACCURACY = 340, // 0 to 100
    PLASMA_ENERGY_100 = 350, // 100ths of a unit added per bullet

    // Thrust
    INERTIA_DAMPING = 410, // 0 to 100
    THRUST_MAX = 420,

    // Missiles

    // Bullet stats
    MISSILES_RANGE = 510,
    MISSILES_DAMAGE = 520,
    MISSILES_MAX = 530,

    // Repairs

    //  Ship
    REPAIR_RATE_100 = 1120, // 0 to 100th percent per second (I know, right?)
    CREW_REPAIR_100 = 1130, // 100th of a percent per crew per sec

    // Interior

    // Cargo
    DROP_PICKUP_RANGE = 1210,

    // Other
    DETECTION_RANGE = 1310,

    /// <summary>
    /// Gaps between groups leave room for new stats without renumbering saved data.
    /// </summary>
    MAX_SHIP_SIZE = 1600,
}
