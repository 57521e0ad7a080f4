/*
 * Serializable settings for a node of a sector branch: its generator, nested branches and numeric
 * spacing values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SectorNodeDefinition
{
    public int repeat;

    public float distance = 3f;

    public float angleDelta = 0;

    public float placementVariance = 0f;

    public float distanceGrowth = 1f;

    public SectorGenerator generator;

    public List<SectorBranchDefinition> branches;
}
