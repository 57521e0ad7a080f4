/*
 * Serializable pair of a Stat and its integer value.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseStat {
    public Stat stat;
    public int value;
}
