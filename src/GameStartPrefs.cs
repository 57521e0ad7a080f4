/*
 * Serializable settings for a new game: names, seed or random-seed flag, starting ship and
 * missions.
 */
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct GameStartPrefs
{
    public string playerName;
    public string shipName;

    public int seed;
    public bool randomSeed;

    public Ship startingShip;

    public List<Mission> startingMissions;
}
