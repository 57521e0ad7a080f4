/*
 * Enum naming encounter tables, with NONE as the zero default.
 */
using UnityEngine;

public enum EncounterTable
{
    NONE = 0,

    EARLY_INTERMEDIARY = 101,
}
