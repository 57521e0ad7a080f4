using UnityEngine;

// Unique actor ids are defined here for importing from sheets.

public enum ActorId
{
    /// <summary>
    /// Values are grouped by hundreds per speaker so sheet imports can keep stable numbers.
    /// </summary>
    NONE = 0,

    // Talking to stations
    STATION = 101,
    RESEARCH = 102,
    SHIPYARD = 103,

    // Talking to Chitik
    CHITIK = 200,
    CHITIK_OUTPOST = 201,

    // Talking to Saurid
    SAURID = 300,
}
