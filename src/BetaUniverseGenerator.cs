/*
 * Builds a seeded universe graph. PlaceBranch walks the main branch outward from the origin,
 * places one node per repeat on a grid of sector coordinates, links each node to the one before
 * it, and then recurses into sub-branches. CreateUniverse next asks each placement's generator for
 * its SectorData, reifies the node connections, drops warp nexus entries whose used flag is false,
 * and scatters procedural anomalies over the generated planets. The placements and placementLookUp
 * collections are rebuilt on each call and shared by all helper methods.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using UnityEngine;

public class BetaUniverseGenerator : UniverseGenerator
{
    /// <summary>
    /// Initial heading in degrees for the main branch; PlaceBranch turns the running angle into
    /// radians with Deg2Rad.
    /// </summary>
    public float startAngle;
    /// <summary>
    /// Depth given to the first node of the main branch; sub-branch nodes continue from their
    /// parent node's depth plus one.
    /// </summary>
    public int startLevel = 0;

    public SectorBranchDefinition mainBranch;

    /// <summary>
    /// Every placed node in placement order; the connection pass walks this list.
    /// </summary>
    List<SectorNodePlacement> placements;
    /// <summary>
    /// Maps grid coordinates to the node placed there; EmptyCoordinateTest treats any key as
    /// occupied, and sector generation walks its keys.
    /// </summary>
    Dictionary<SectorCoordinates, SectorNodePlacement> placementLookUp;
    System.Random random;

    public override void CreateUniverse(int seed, GameData gameData)
    {
        // Every later random draw in this class, from node jitter to anomaly shuffles, comes from
        // this one generator seeded per universe.
        random = new System.Random(seed);

        //set nodes positions around the center in 2D space
        placements = new List<SectorNodePlacement>();
        placementLookUp = new Dictionary<SectorCoordinates, SectorNodePlacement>();

        PlaceBranch(mainBranch, startAngle);

        //populate each sector
        foreach (SectorCoordinates sc in placementLookUp.Keys)
        {
            SectorNodePlacement placement = placementLookUp[sc];

            // A placement without a generator is logged and produces no SectorData, but it stays
            // in placements and still gets connected.
            if (placement.sectorGenerator == null)
            {
                Debug.LogWarning("No generator for " + placement);
                continue;
            }

            //use the generator to populate the sector
            SectorData sector = placement.sectorGenerator.GenerateSector(universe, placement, random);
            gameData.sectors.Add(sector);
        }

        //connect the nodes of the graph
        foreach (SectorNodePlacement placement in placements)
        {
            // PlaceNode collected links in both directions; this pass runs only after every sector
            // has been generated.
            placement.ReifyConnections();
        }

        //discard unused warp nexai
        foreach (SectorData sector in gameData.sectors)
        {
            // Walks backward so RemoveAt does not shift entries that have not been visited yet.
            for (int i = sector.persistents.Count - 1; i >= 0; i--)
            {
                // The discard runs after ReifyConnections and reads each nexus's used flag.
                if (sector.persistents[i] is WarpNexusData)
                {
                    if (!((WarpNexusData)sector.persistents[i]).used)
                    {
                        sector.persistents.RemoveAt(i);
                    }
                }
            }
        }

        // Runs last because it collects its planets from the sectors generated above.
        GenerateAnomalies(gameData);
    }

    /// <summary>
    /// Places a branch's nodes one after another, starting from previous or from the origin when
    /// previous is null, with angle as the running heading in degrees; each sub-branch is queued
    /// with its source node and the heading there.
    /// </summary>
    void PlaceBranch(SectorBranchDefinition branch, float angle = 0, SectorNodePlacement previous = null)
    {
        //the location we start from
        Vector2 placement = Vector2.zero;

        if (previous != null)
        {
            placement = new Vector2(previous.coordinates.x, previous.coordinates.y);
        }

        // Depth starts at startLevel for the main branch or one past the parent node, and then
        // rises by one per placed node.
        int level = startLevel;

        if (previous != null)
        {
            level = previous.depth + 1;
        }

        List<SubBranch> newBranches = new List<SubBranch>();

        //loop through nodes
        foreach (SectorNodeDefinition nodeDef in branch.nodeDefinitions)
        {
            //loop for repeat
            for (int repeatIndex = 0; repeatIndex <= nodeDef.repeat; repeatIndex++)
            {
                //calc distance and angle adjustments
                float dist = nodeDef.distance * Mathf.Pow(nodeDef.distanceGrowth, repeatIndex);
                // Each of the repeat + 1 passes steps further than the last and turns by
                // angleDelta. For example, distance 10, growth 2 and repeat 2 give steps of 10, 20
                // and 40, and with a start of 0 and a delta of 30 the headings are 30, 60 and 90
                // degrees.
                angle += nodeDef.angleDelta;

                float angleInRad = Mathf.Deg2Rad * angle;

                //adjust coordinates
                placement = new Vector2(placement.x + Mathf.Cos(angleInRad) * dist, placement.y + Mathf.Sin(angleInRad) * dist);

                //add randomness
                float angleRandom = (float)random.NextDouble() * Mathf.PI * 2;
                // Jitter picks a uniform direction and a length up to placementVariance, so the
                // node may land anywhere within that radius of its computed point.
                float amountRandom = (float)random.NextDouble() * nodeDef.placementVariance;

                placement.x += Mathf.Cos(angleRandom) * amountRandom;
                placement.y += Mathf.Sin(angleRandom) * amountRandom;

                SectorCoordinates coord = new SectorCoordinates(placement);

                //hop to nearest open spot
                SectorCoordinates actual = FloodFindPlacement(coord, EmptyCoordinateTest);

                //place the node at the coordinates
                previous = PlaceNode(nodeDef, previous, actual);

                // Depth is set here rather than in PlaceNode.
                previous.depth = level;

                //queue subbranches
                if (nodeDef.branches != null)
                {
                    foreach (SectorBranchDefinition subBranch in nodeDef.branches)
                    {
                        // The sub-branch remembers this node and the current heading, so it starts
                        // from this node's coordinates and keeps turning from this angle.
                        newBranches.Add(new SubBranch(subBranch, previous, angle));
                    }
                }

                level++;
            }

        }

        //place subbranches
        foreach (SubBranch subBranch in newBranches)
        {
            // Sub-branches are placed only after every node of this branch is down.
            PlaceBranch(subBranch.branch, subBranch.angle, subBranch.previous);
        }
    }

    /// <summary>
    /// Creates the placement at coord with a random center whose x and z come from Range(-300, 300)
    /// and whose y is 0. It registers the placement in both collections and links it both ways with
    /// previous when there is one.
    /// </summary>
    SectorNodePlacement PlaceNode(SectorNodeDefinition nodeDef, SectorNodePlacement previous, SectorCoordinates coord)
    {
        SectorNodePlacement placement = new SectorNodePlacement();
        placement.universe = universe;

        placement.coordinates = coord;

        float x = Range(-300, 300, random);
        float z = Range(-300, 300, random);

        placement.center = new Vector3(x, 0, z);
        placement.sectorGenerator = nodeDef.generator;

        placements.Add(placement);
        placementLookUp[coord] = placement;

        if (previous != null)
        {
            placement.connections.Add(previous);
            previous.connections.Add(placement);
        }

        return placement;
    }

    /// <summary>
    /// A coordinate counts as free only when no placement is registered there.
    /// </summary>
    private bool EmptyCoordinateTest(SectorCoordinates coord)
    {
        if (placementLookUp.ContainsKey(coord))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the eight surrounding cells, diagonals included.
    /// </summary>
    private ICollection<SectorCoordinates> GetNeighbors(SectorCoordinates coord)
    {
        List<SectorCoordinates> neighbors = new List<SectorCoordinates>();

        neighbors.Add(new SectorCoordinates(coord.x - 1, coord.y - 1));
        neighbors.Add(new SectorCoordinates(coord.x, coord.y - 1));
        neighbors.Add(new SectorCoordinates(coord.x + 1, coord.y - 1));

        neighbors.Add(new SectorCoordinates(coord.x - 1, coord.y));
        neighbors.Add(new SectorCoordinates(coord.x + 1, coord.y));

        neighbors.Add(new SectorCoordinates(coord.x - 1, coord.y + 1));
        neighbors.Add(new SectorCoordinates(coord.x, coord.y + 1));
        neighbors.Add(new SectorCoordinates(coord.x + 1, coord.y + 1));

        return neighbors;
    }


    public delegate bool CoordinateTest(SectorCoordinates coord);
    /// <summary>
    /// Breadth-first search outward from start for the first coordinate that coordTest accepts,
    /// checking the eight neighbours of each dequeued cell. If start already passes, it is returned
    /// at once. maxSearch caps how many cells are expanded, not how many are tested. When the cap
    /// is hit or the queue empties, start is returned.
    /// </summary>
    private SectorCoordinates FloodFindPlacement(SectorCoordinates start, CoordinateTest coordTest, int maxSearch = 20)
    {
        if (coordTest.Invoke(start))
        {
            return start;
        }

        Queue<SectorCoordinates> queue = new Queue<SectorCoordinates>();
        // Holds cells already tested and rejected, so each is tested and queued only once.
        HashSet<SectorCoordinates> dontSearch = new HashSet<SectorCoordinates>();

        queue.Enqueue(start);

        for (int i = 0; queue.Count > 0 && i < maxSearch; i++)
        {
            SectorCoordinates current = queue.Dequeue();

            foreach (SectorCoordinates coord in GetNeighbors(current))
            {
                if (!dontSearch.Contains(coord))
                {
                    if (coordTest.Invoke(coord))
                    {
                        return coord;
                    }
                    else
                    {
                        //mark as false
                        dontSearch.Add(coord);
                        //mark for search
                        queue.Enqueue(coord);
                    }
                }
            }
        }

        Debug.Log("Max search exceeded");

        return start;
    }

    /// <summary>
    /// Each procedural anomaly adds minOccurrences required entries and (maxOccurrences -
    /// minOccurrences) optional ones; min 1 and max 3 gives one required and two optional. The two
    /// lists are shuffled separately and the optional entries are appended after, so required
    /// anomalies pick planets first.
    /// </summary>
    void GenerateAnomalies(GameData gameData)
    {
        List<PlanetAnomaly> anomalies = new List<PlanetAnomaly>();
        List<PlanetAnomaly> chooseFrom = new List<PlanetAnomaly>();

        foreach (PlanetAnomaly anomaly in AnomalyManager.Anomalies)
        {
            if (anomaly.procedural)
            {
                //put everything at minimum
                for (int i = 0; i < anomaly.minOccurrences; i++)
                {
                    anomalies.Add(anomaly);
                }


                if (anomaly.maxOccurrences > anomaly.minOccurrences)
                {
                    for (int i = 0; i < anomaly.maxOccurrences - anomaly.minOccurrences; i++)
                    {
                        chooseFrom.Add(anomaly);
                    }
                }
            }
        }

        Shuffle(anomalies, random);
        Shuffle(chooseFrom, random);

        anomalies.AddRange(chooseFrom);

        List<PlanetData> planets = new List<PlanetData>();

        foreach (SectorData sector in gameData.sectors)
        {
            foreach (PersistentData pd in sector.persistents)
            {
                if (pd is PlanetData)
                {
                    planets.Add((PlanetData)pd);
                }
            }
        }

        Shuffle(planets, random);

        Debug.Log("Anomalies: " +  anomalies.Count + ", Planets: " + planets.Count);

        //now that we have a list of anomalies and planets shuffled, go through the anomalies and shove then in the appropriate planets.
        foreach (PlanetAnomaly anomaly in anomalies)
        {
            // Each anomaly takes the first shuffled planet it accepts, and that planet leaves the
            // pool, so a planet gets at most one anomaly; an anomaly that fits no remaining planet
            // is skipped.
            for (int i = 0; i < planets.Count; i++)
            {
                PlanetData planet = planets[i];

                Planet planetPrefab = (Planet)PersistentFactory.GetPrefab(planet.prefabName);

                if (anomaly.IsValidForPlanet(planet, planetPrefab))
                {
                    planet.anomaly = anomaly.name;
                    //remove the planet from the pool so you can't put someone on the same planet.
                    planets.RemoveAt(i);
                    break;
                }
            }
        }
    }
}

/// <summary>
/// Deferred sub-branch placement holding the branch definition, the node it grows from, and the
/// heading in degrees at that node.
/// </summary>
public struct SubBranch
{

    public SectorBranchDefinition branch;
    public SectorNodePlacement previous;
    public float angle;

    public SubBranch(SectorBranchDefinition branch, SectorNodePlacement previous, float angle)
    {
        this.branch = branch;
        this.previous = previous;
        this.angle = angle;
    }
}
