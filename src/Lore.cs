/*
 * Enum of lore flags grouped by numeric range, such as discovery, factions and gateway, with NONE
 * as zero.
 */
using UnityEngine;

public enum Lore
{
    NONE = 0,

    // Discovery 0100
    STATION_MET = 100,
    RESEARCH_MET = 101,
    SHIPYARD_MET = 102,

    CHITIK_KNOWN = 400,
    CHITIK_MET = 410,
    CHITIK_NOVA = 420,

    SAURID_KNOWN = 500,
    SAURID_MET = 510,

    SAURID_EXPLORER_FOUND = 2100,
    SAURID_EXPLORER_COMPLETE = 2200,

    GATEWAY_DISCOVERED = 10100,
    GATEWAY_ACTIVATED = 10110,
}
