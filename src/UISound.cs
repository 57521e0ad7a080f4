/*
 * Enum of UI sound cues with small sequential values; MISSING is zero, so unset fields default to
 * it.
 */
using UnityEngine;

public enum UISound
{
    MISSING = 0,

    OPEN_STATION = 1,
    CLOSE_STATION = 2,

    BUTTON_HOVER = 3,
    PANEL_OPEN = 4,

    MISSILE_LOCK = 5,
    DISCOVERY = 6,

    OPEN_SURVEY = 7,
    CLOSE_SURVEY = 8,

    ANOMALY_DETECTED = 9 ,

    ERROR = 10,

    MODULE_BUILD = 11,
    MODULE_RECYCLE = 12,
}
