/*
 * Computes integer stats by adding the owner team's modifier to every registered modifier for the
 * stat. Modifiers are indexed under each stat they declare, with no duplicates, and a stat's list
 * is dropped once it empties. Every public call first looks up the team from an Owner component if
 * that has not happened yet, so calls made before Start still see team modifiers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EntityStats : MonoBehaviour {

    private Team team;
    private Dictionary<Stat, List<IStatModifier>> statModifiers = new Dictionary<Stat, List<IStatModifier>>();
    private bool initialized = false;

    void Start() {
        if (!initialized) {
            Init();
        }
    }

    public void AddStatModifier(IStatModifier modifier) {
        if (!initialized) {
            Init();
        }

        foreach (Stat stat in modifier.GetModifies()) {
            if (!statModifiers.ContainsKey(stat)) {
                statModifiers[stat] = new List<IStatModifier>();
            }

            // This check keeps a modifier added twice from being counted twice.
            if (!statModifiers[stat].Contains(modifier)) {
                statModifiers[stat].Add(modifier);
            }
        }
    }

    public void RemoveStatModifier(IStatModifier modifier) {
        if (!initialized) {
            Init();
        }

        foreach (Stat stat in modifier.GetModifies()) {
            if (statModifiers.ContainsKey(stat)) {
                statModifiers[stat].Remove(modifier);

                // Dropping empty lists means a key exists only while at least one modifier
                // remains.
                if (statModifiers[stat].Count == 0) {
                    statModifiers.Remove(stat);
                }
            }
        }
    }

    public int GetStatValue(Stat stat) {
        if (!initialized) {
            Init();
        }

        // A stat with no team and no modifiers reads as 0.
        int value = 0;

        if (team != null) {
            value += team.GetStatModifier(stat);
        }

        if (statModifiers.ContainsKey(stat)) {
            foreach (IStatModifier modifier in statModifiers[stat]) {
                value += modifier.GetModifier(stat);
            }
        }
        return value;
    }

    /// <summary>
    /// The positional form sums only each modifier's value at the given coordinates; no team part
    /// is added.
    /// </summary>
    public int GetStatValue(Stat stat, Vector3 coordinates) {
        if (!initialized) {
            Init();
        }

        int value = 0;

        if (statModifiers.ContainsKey(stat)) {
            foreach (IStatModifier modifier in statModifiers[stat]) {
                value += modifier.GetModifier(stat, coordinates);
            }
        }
        return value;
    }

    void Init() {
        Owner owner = GetComponent<Owner>();
        if (owner != null) {
            team = owner.Team;
        }

        initialized = true;
    }
}
