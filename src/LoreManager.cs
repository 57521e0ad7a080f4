/*
 * Records which Lore values the player knows in a static set shared by all instances. The string
 * overloads use Enum.Parse, which matches names case-sensitively, and log a warning instead of
 * throwing on unknown ids. Saving copies the set into a list, and loading replaces the set
 * completely.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of lore items the player knows about
/// </summary>

public class LoreManager : Manager<LoreManager>, ISaveable<List<Lore>> {
    private static HashSet<Lore> playerLore = new HashSet<Lore>();

    public static bool PlayerKnows(string id) {
        try {
            Lore lore = (Lore)Enum.Parse(typeof(Lore), id);
            return PlayerKnows(lore);
        } catch (ArgumentException) {
            Debug.LogWarning(id + " is not a valid Lore item");
            return false;
        }
    }

    public static bool PlayerKnows(Lore lore) {
        return playerLore.Contains(lore);
    }

    public static void TellPlayer(string id) {
        try {
            Lore lore = (Lore)Enum.Parse(typeof(Lore), id);
            TellPlayer(lore);
        } catch (ArgumentException) {
            Debug.LogWarning(id + " is not a valid Lore item");
        }
    }

    public static void TellPlayer(Lore lore) {
        // Telling the player lore they already know changes nothing.
        if (playerLore.Contains(lore)) {
            return;
        } else {
            playerLore.Add(lore);
        }
    }

    public List<Lore> GetSaveData() {
        return new List<Lore>(playerLore);
    }

    public void LoadFromData(List<Lore> data) {
        playerLore = new HashSet<Lore>(data);
    }
}
