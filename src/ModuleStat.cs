/*
 * Serializable entry giving a Stat an integer value and a damageEfficacy flag.
 */
using UnityEngine;

[System.Serializable]
public struct ModuleStat
{
    public Stat stat;
    public int value;
    public bool damageEfficacy;
}
