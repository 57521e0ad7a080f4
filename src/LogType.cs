/*
 * Enum of log categories, with captain at zero and station at 100.
 */
using UnityEngine;

public enum LogType
{
    CAPTAIN = 0,
    STATION = 100
}
