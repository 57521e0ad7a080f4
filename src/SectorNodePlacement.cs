/*
 * One placed sector in the graph: grid coordinates, a world-space center offset, its generator,
 * undirected connections and nexus placeholders. ReifyConnections turns each connection into two
 * warp nexuses, one per side, that point at each other. On each side it picks the free nexus
 * facing the neighbour most closely. Both ends need nexusPlaceholders set first, which happens
 * during sector generation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectorNodePlacement
{
    public string universe;

    public SectorCoordinates coordinates;
    public Vector3 center = Vector3.zero;

    public int depth;

    public SectorGenerator sectorGenerator;

    public List<SectorNodePlacement> connections = new List<SectorNodePlacement>();

    /// <summary>
    /// Neighbours already joined by a nexus pair, recorded on both sides.
    /// </summary>
    public HashSet<SectorNodePlacement> reified = new HashSet<SectorNodePlacement>();

    public List<WarpNexusData> nexusPlaceholders ;

    public void ReifyConnections()
    {
        foreach (SectorNodePlacement destination in connections)
        {
            // The other side already built this pair, so skipping keeps one nexus pair per edge.
            if (destination.reified.Contains(this))
            {
                continue;
            }

            WarpNexusData originNexus = ChooseNexus(destination);

            if (originNexus == null)
            {
                Debug.LogError("No free start nexus found at " + this);
                // Running out of free nexuses stops linking for all of this placement's remaining
                // connections, not just this one.
                return;
            }

            WarpNexusData destNexus = destination.ChooseNexus(this);

            if (destNexus == null)
            {
                Debug.LogError("No free end nexus found at " + destination);
                return;
            }

            originNexus.used = true;
            originNexus.destination = new SuperCoordinates(destination.universe, destination.coordinates.x,
                destination.coordinates.y, destNexus.x, destNexus.z);
            destNexus.used = true;
            destNexus.destination = new SuperCoordinates(universe, coordinates.x, coordinates.y, originNexus.x,
                originNexus.z);

            reified.Add(destination);
            destination.reified.Add(this);
        }
    }

    private WarpNexusData ChooseNexus(SectorNodePlacement destination)
    {
        WarpNexusData exit = null;

        // Direction from this sector to the destination on the grid, in degrees.
        float angleToDestination = Mathf.Atan2(destination.coordinates.y - coordinates.y,
            destination.coordinates.x - coordinates.x)*Mathf.Rad2Deg;
        float minAngle = float.MaxValue;
        foreach (WarpNexusData nexus in nexusPlaceholders)
        {
            if (!nexus.used)
            {
                // The nexus direction comes from its stored x and z taken from the local origin.
                // Example: with the destination due east, nexuses at 45° and 315° both differ by
                // 45, and the first one listed wins because the comparison is strict.
                float nexusAngle = Mathf.Atan2(nexus.z, nexus.x)*Mathf.Rad2Deg;
                float angle = Mathf.Abs(Mathf.DeltaAngle(nexusAngle, angleToDestination));
                if (angle < minAngle)
                {
                    exit = nexus;
                    minAngle = angle;
                }
            }
        }
        // Null when every placeholder is already used.
        return exit;
    }

    public override string ToString()
    {
        return "SectorNodePlacement " + coordinates.x + "x" + coordinates.y;
    }
}
