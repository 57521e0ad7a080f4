/*
 * Enum of crew roles, with station roles numbered from 10.
 */
using UnityEngine;

public enum Crew
{
    FIRST_OFFICER = 0, // Player
    SCIENCE_OFFICER = 1, // NPC


    STATION_ENGINEER = 10,
    STATION_SCIENCE = 11,

}
