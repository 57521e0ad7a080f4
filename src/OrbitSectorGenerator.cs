/*
 * Generates a sector around a core picked by weight. It can copy a starfield to the core's
 * position and adds one orbital per orbit type at growing radii. Orbit angles are drawn around the
 * direction to the placement's first connection and stepped toward the second. Nexus placeholders
 * come next, then every persistent of a GameSector on the same object is pinned as a gateway, and
 * starting visibilities are computed last. The core selector is built on the first GenerateSector
 * call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrbitSectorGenerator : SectorGenerator
{

    public List<CoreChoice> coreChoices;

	public List<OrbitType> orbits;

    public float orbitPadding = 50;

    public PersistentObject starfield;

    private WeightedSelector<ProceduralCore> coreSelector;

    public override SectorData GenerateSector(string universe, SectorNodePlacement placement, System.Random random)
    {
        if (coreSelector == null)
        {
            InitializeChoices();
        }

        SectorData sectorData = new SectorData();
        sectorData.sectorPrefab = name;
        sectorData.encounterTable = encounterTable;
        sectorData.sectorId = GameSector.GenerateSectorId(universe, placement.coordinates.x, placement.coordinates.y);
        sectorData.level = placement.depth;

        float angleToConnection = 0;
        // Connections are complete here, because the whole graph is placed before any sector is
        // generated. With no connections, a random direction is used instead.
        if (placement.connections.Count > 0)
        {
            angleToConnection = RelativePlacementAngle(placement, placement.connections[0]);
        }
        else
        {
            angleToConnection = (float) (random.NextDouble()*Mathf.PI*2);
        }

        float angleToNext = 0;
        if (placement.connections.Count > 1)
        {
            float angle = RelativePlacementAngle(placement, placement.connections[1]);
            // DeltaAngle gives the signed shortest turn. Example: first connection at 0, second at
            // π/2, two orbits: delta π/2 gives a step of π/6, so the orbit means are π/6 and π/3,
            // both between the two directions.
            float delta = Mathf.DeltaAngle(angleToConnection*Mathf.Rad2Deg, angle*Mathf.Rad2Deg)*Mathf.Deg2Rad;
            angleToNext = delta/(orbits.Count + 1);
        }

        float minimumSpacing = 0;
        angleToConnection += angleToNext;
        ProceduralCore core = coreSelector.ChooseElement(random.NextDouble());
        if (core != null)
        {
            PersistentData coreData = core.GenerateCore(placement, sectorData.sectorId, random);
            sectorData.persistents.Add(coreData);

            if (starfield != null)
            {
                PersistentData starfieldData = starfield.GetSaveData();
                // Match position
                starfieldData.x = coreData.x;
                starfieldData.z = coreData.z;   
                sectorData.persistents.Add(starfieldData);
            }

            // The radius starts 100 past the core. Each orbit type adds orbitPadding before its
            // orbital and the orbital's width after it. Example: padding 50 and widths 30 give
            // radii 150 and then 230.
            minimumSpacing += 100;
            foreach (OrbitType orbitType in this.orbits)
            {
                // Padding and the angle step are applied even when no orbital is chosen for a
                // type, so an empty slot still takes up space and direction.
                minimumSpacing += orbitPadding;
                ProceduralOrbital orbital = ProceduralManager.ChooseOrbital(orbitType, random);
                if (orbital != null)
                {
                    float stdDeviation = 0.75f;
                    float mean = angleToConnection;
                    // The angle is spread normally with 0.75 radians of deviation around the
                    // stepped mean.
                    float orbitAngle = UniverseGenerator.NormalDistribution(mean, stdDeviation, random);

                    PersistentData orbitalData = orbital.GenerateOrbit(coreData, orbitAngle, minimumSpacing, placement.depth, random);
                    orbitalData.persistentId = PersistentObject.GenerateID(sectorData.sectorId, orbitalData.prefabName);
                    minimumSpacing += orbital.OrbitWidth;
                    sectorData.persistents.Add(orbitalData);
                }
                angleToConnection += angleToNext;
            }
        }
        else
        {
            Debug.LogWarning(this + " failed to select a core");
        }

        // Hand-placed gateways are added after this call, so they do not become placeholders and
        // are not paired with connections.
        AddNexusPlaceholders(placement, sectorData, random);

        // A gateway placed by hand on this sector is kept as a static sector keeps its own.
        GameSector gameSector = GetComponent<GameSector>();
        if (gameSector != null)
        {
            foreach (PersistentData pData in gameSector.GetSaveData().persistents)
            {
                // Each persistent is cast to WarpNexusData and pinned, so it is marked used and
                // survives unused-nexus pruning.
                PinNavigator((WarpNexusData) pData, universe, placement);
                sectorData.persistents.Add(pData);
            }
        }

        // Runs last so that every persistent, including gateways, gets a visibility.
        CalculateStartingVisibilities(sectorData);

        return sectorData;
    }

    private void InitializeChoices()
    {
        if (coreSelector == null)
        {
            coreSelector = new WeightedSelector<ProceduralCore>();
            foreach (CoreChoice choice in coreChoices)
            {
                if (choice.core == null)
                {
                    Debug.LogWarning("Core choice cannot be null");
                    continue;
                }
                coreSelector[choice.core] = choice.frequency;
            }
        }
    }

    /// <summary>
    /// True when any nexus is within 100 units of the given orbit radius around the core position.
    /// </summary>
    private bool IsNexusAtCoreDistance(List<Vector3> nexusPositions, Vector3 corePos, float orbitDistance)
    {
        foreach (Vector3 nexusPosition in nexusPositions)
        {
            float d = Vector3.Distance(nexusPosition, corePos);
            if (Mathf.Abs(orbitDistance - d) < 100)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Angle in radians from start to end on the sector grid, with grid y used as the second axis.
    /// </summary>
    private float RelativePlacementAngle(SectorNodePlacement start, SectorNodePlacement end)
    {
        float dx = end.coordinates.x - start.coordinates.x;
        float dy = end.coordinates.y - start.coordinates.y;

        return Mathf.Atan2(dy, dx);
    }
}

/// <summary>
/// Pairs a core with its integer selection weight for the core selector.
/// </summary>
[Serializable]
public class CoreChoice
{
    public ProceduralCore core;
    public int frequency;
}
