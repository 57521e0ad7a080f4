/*
 * Builds the sector graph by walking hand-wired ControlSector components depth first. Each control
 * places its own node in the universe generator and recursively places any connected control that
 * has no placement yet. It then calls ConnectTo for every non-null connection, including ones that
 * were already placed. Subclasses change only that linking step; the placement walk stays the
 * same.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlSector : MonoBehaviour
{

    public SectorCoordinates coordinates;

    public List<ControlSector> connections;

    private SectorGenerator _sectorGenerator;

    /// <summary>
    /// Finds the SectorGenerator on the same GameObject the first time it is needed, then reuses
    /// it.
    /// </summary>
    public SectorGenerator SectorGenerator {
        get {
            if (_sectorGenerator == null)
            {
                _sectorGenerator = GetComponent<SectorGenerator>();    
            }
            return _sectorGenerator;
        }
    }

    public void GeneratePlacements(XenoUniverseGenerator universe, System.Random random)
    {
        // An occupied spot is only logged. PlaceNode then refuses the duplicate, so the earlier
        // placement at these coordinates stays in the lookup.
        if (!universe.IsEmpty(coordinates))
        {
            Debug.LogError(coordinates + " not empty");
        }
        universe.PlaceNode(coordinates, SectorGenerator, random);

        List<ControlSector> branches = new List<ControlSector>();
        foreach (ControlSector connection in connections)
        {
            if (connection == null)
            {
                Debug.LogWarning("Connection was null, skipping");
                continue;
            }
            // Recursion happens only for unplaced controls, so a pair of controls that list each
            // other stops after one visit each.
            if (universe.GetPlacement(connection.coordinates) == null)
            {
                connection.GeneratePlacements(universe, random);
            }
            ConnectTo(universe, connection, random);
        }
    }

    public virtual void ConnectTo(XenoUniverseGenerator universe, ControlSector end, System.Random random)
    {
        SectorNodePlacement start = universe.GetPlacement(coordinates);
        SectorNodePlacement destination = universe.GetPlacement(end.coordinates);
        JoinPlacements(start, destination);
    }

    /// <summary>
    /// The Contains checks keep each link once per side, even when both controls list each other
    /// and join twice.
    /// </summary>
    protected void JoinPlacements(SectorNodePlacement p1, SectorNodePlacement p2)
    {
        if (!p1.connections.Contains(p2))
        {
            p1.connections.Add(p2);
        }
        if (!p2.connections.Contains(p1))
        {
            p2.connections.Add(p1);
        }
    }
}
