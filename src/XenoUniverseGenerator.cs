/*
 * Builds a universe from a seed in a fixed order. The start control lays out the graph through
 * PlaceNode, then each placement generates its sector in creation order. Connections become paired
 * nexuses and unused ones are removed, and finally anomalies are assigned to planets per
 * generator. One System.Random drives every step, so reordering calls changes the numbers each
 * step receives. GetPlacement, PlaceNode, IsEmpty and FloodFindPlacement read tables that
 * CreateUniverse rebuilds, so they work only during it.
 */
using System.Collections.Generic;
using UnityEngine;

public class XenoUniverseGenerator : UniverseGenerator
{

	public ControlSector start;

    /// <summary>
    /// Creation order of placements, which fixes the order of sector generation and nexus pairing.
    /// </summary>
    private List<SectorNodePlacement> orderedPlacements;

    private Dictionary<SectorCoordinates, SectorNodePlacement> placementLookUp;

    /// <summary>
    /// Generators in the order first seen, giving anomaly assignment a fixed order.
    /// </summary>
    private List<SectorGenerator> orderedGenerators;
    /// <summary>
    /// Planets produced by each generator's sectors, the pool that generator's anomalies draw from.
    /// </summary>
    private Dictionary<SectorGenerator, List<PlanetData>> generatorPlanets;
    /// <summary>
    /// Placements per anomaly across all generators, used only for the zero-placement log.
    /// </summary>
    private Dictionary<PlanetAnomaly, int> anomalyPlacementCount;

    public delegate bool CoordinateTest(SectorCoordinates coord);

	public override void CreateUniverse(int seed, GameData gameData)
	{
	    System.Random random = new System.Random(seed);

        orderedPlacements = new List<SectorNodePlacement>();
        placementLookUp = new Dictionary<SectorCoordinates, SectorNodePlacement>();

        orderedGenerators = new List<SectorGenerator>();
        generatorPlanets = new Dictionary<SectorGenerator, List<PlanetData>>();
        anomalyPlacementCount = new Dictionary<PlanetAnomaly, int>();

        start.GeneratePlacements(this, random);

        // Generation waits until the whole graph is placed, so every placement's connections are
        // final when its generator reads them.
        foreach (SectorNodePlacement placement in orderedPlacements)
        {
            SectorData data = placement.sectorGenerator.GenerateSector(universe, placement, random);
            gameData.sectors.Add(data);
            if (!generatorPlanets.ContainsKey(placement.sectorGenerator))
            {
                orderedGenerators.Add(placement.sectorGenerator);
                generatorPlanets[placement.sectorGenerator] = new List<PlanetData>();
            }
            foreach (PersistentData pd in data.persistents)
            {
                if (pd is PlanetData)
                {
                    generatorPlanets[placement.sectorGenerator].Add(pd as PlanetData);
                }
            }
        }
        // Pairing needs every sector's placeholders, so it runs after all generation. Anomalies
        // come last, once all planets exist.
        ReifyConnections(gameData);
        GenerateAnomalies(random);
    }

    public SectorNodePlacement GetPlacement(SectorCoordinates coord)
    {
        SectorNodePlacement placement = null;
        placementLookUp.TryGetValue(coord, out placement);
        return placement;
    }

	public SectorNodePlacement PlaceNode(SectorCoordinates coordinates, SectorGenerator generator, System.Random random)
	{
        // A duplicate returns null and leaves the existing placement untouched.
        if (placementLookUp.ContainsKey(coordinates))
        {
            Debug.LogError("Duplicate placement at " + coordinates);
            return null;
        }

	    SectorNodePlacement placement = new SectorNodePlacement();
	    placement.universe = universe;
	    placement.coordinates = coordinates;
	    placement.sectorGenerator = generator;
        // The center may shift up to 1320 units on each axis. A side with any occupied neighbour,
        // diagonals included, is clamped to 0 so the center leans away from it. Example: only
        // (x-1,y) occupied gives x in [0,1320].
        float offsetMinX = -1320;
        float offsetMaxX = 1320;
        float offsetMinZ = -1320;
        float offsetMaxZ = 1320;

        foreach (SectorCoordinates neighbour in GetNeighbors(coordinates))
        {
            if (placementLookUp.ContainsKey(neighbour))
            {
                if (neighbour.x == coordinates.x - 1)
                {
                    offsetMinX = 0;
                }
                if (neighbour.x == coordinates.x + 1)
                {
                    offsetMaxX = 0;
                }
                if (neighbour.y == coordinates.y - 1)
                {
                    offsetMinZ = 0;
                }
                if (neighbour.y == coordinates.y + 1)
                {
                    offsetMaxZ = 0;
                }
            }
        }
        // With neighbours on both sides of an axis both bounds are 0, so the offset on that axis
        // is 0.
        float offsetPosX = Range(offsetMinX, offsetMaxX, random);
        float offsetPosZ = Range(offsetMinZ, offsetMaxZ, random);
        placement.center = new Vector3(offsetPosX, 0, offsetPosZ);

	    orderedPlacements.Add(placement);

        placementLookUp[placement.coordinates] = placement;

        return placement;
	}

    /// <summary>
    /// Breadth-first search over the eight surrounding cells that returns the nearest cell passing
    /// the test. maxSearch limits how many cells are expanded, not tested: with 20, at most 20
    /// cells each test up to 8 neighbours. When nothing passes, it logs and returns start, even
    /// though start failed the test.
    /// </summary>
    public SectorCoordinates FloodFindPlacement(SectorCoordinates start, CoordinateTest coordTest, int maxSearch=20)
    {
        if (coordTest(start))
        {
            return start;
        }
        Queue<SectorCoordinates> queue = new Queue<SectorCoordinates>();
        HashSet<SectorCoordinates> searched = new HashSet<SectorCoordinates>();

        queue.Enqueue(start);
        for (int search = 0; queue.Count > 0 && search < maxSearch; search++)
        {
            SectorCoordinates target = queue.Dequeue();
            foreach (SectorCoordinates neighbour in GetNeighbors(target))
            {
                if (!searched.Contains(neighbour))
                {
                    if (coordTest(neighbour))
                    {
                        return neighbour;
                    }
                    else
                    {
                        searched.Add(neighbour);
                        queue.Enqueue(neighbour);
                    }
                }
            }
        }
        Debug.Log("Max search exceeded");
        return start;
    }

    public bool IsEmpty(SectorCoordinates coordinates)
    {
        if (placementLookUp.ContainsKey(coordinates))
        {
            return false;
        }
        return true;
    }

    private void ReifyConnections(GameData gameData)
    {
        foreach (SectorNodePlacement placement in orderedPlacements)
        {
            placement.ReifyConnections();
        }

        foreach (SectorData sectorData in gameData.sectors)
        {
            // The loop runs backwards so that RemoveAt does not shift unvisited entries.
            for (int i = sectorData.persistents.Count - 1; i >= 0; i--)
            {
                if (sectorData.persistents[i] is WarpNexusData)
                {
                    // A nexus is unused when no connection claimed it and it was not pinned as a
                    // navigator.
                    if (!((WarpNexusData) sectorData.persistents[i]).used)
                    {
                        sectorData.persistents.RemoveAt(i);
                    }
                }
            }
        }
    }

    private void GenerateAnomalies(System.Random random)
    {
        foreach (SectorGenerator generator in orderedGenerators)
        {
            // minOccurrences copies of each anomaly go to the guaranteed list, and copies up to
            // maxOccurrences go to the optional one. Each list is shuffled separately, so
            // guaranteed copies are tried first. Example: min 1 and max 3 give one guaranteed and
            // two optional copies.
            List<PlanetAnomaly> willAppear = new List<PlanetAnomaly>();
            List<PlanetAnomaly> mayAppear = new List<PlanetAnomaly>();
            foreach (PlanetAnomaly anomaly in generator.anomalies)
            {
                for (int i = 0; i < anomaly.minOccurrences; i++)
                {
                    willAppear.Add(anomaly);
                }

                if (anomaly.maxOccurrences > anomaly.minOccurrences)
                {
                    for (int i = 0; i < anomaly.maxOccurrences - anomaly.minOccurrences; i++)
                    {
                         mayAppear.Add(anomaly);   
                    }
                }
            }

            Shuffle(willAppear, random);
            Shuffle(mayAppear, random);
            willAppear.AddRange(mayAppear);

            List<PlanetData> sectorPlanets = generatorPlanets[generator];
            Shuffle(sectorPlanets, random);

            // Each copy takes the first valid planet in the shuffled list and removes it, so a
            // planet gets at most one anomaly. A copy with no valid planet left is dropped.
            foreach (PlanetAnomaly anomaly in willAppear)
            {
                if (!anomalyPlacementCount.ContainsKey(anomaly))
                {
                    anomalyPlacementCount[anomaly] = 0;
                }
                for (int i = 0; i < sectorPlanets.Count; i++)
                {
                    PlanetData data = sectorPlanets[i];
                    Planet planet = (Planet)PersistentFactory.GetPrefab(data.prefabName);
                    if (anomaly.IsValidForPlanet(data, planet))
                    {
                        anomalyPlacementCount[anomaly]++;
                        data.anomaly = anomaly.name;
                        sectorPlanets.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        // Counts span all generators, so an anomaly placed anywhere is not reported.
        foreach (KeyValuePair<PlanetAnomaly, int> entry in anomalyPlacementCount)
        {
            if (entry.Value == 0)
            {
                Debug.Log(entry.Key + " zero placements");
            }
        }
    }

    /// <summary>
    /// The eight surrounding cells, excluding the cell itself. Their fixed order sets the search
    /// order in FloodFindPlacement.
    /// </summary>
    private ICollection<SectorCoordinates> GetNeighbors(SectorCoordinates coord)
    {
        List<SectorCoordinates> neighbours = new List<SectorCoordinates>();
        neighbours.Add(new SectorCoordinates(coord.x - 1, coord.y - 1));
        neighbours.Add(new SectorCoordinates(coord.x, coord.y - 1));
        neighbours.Add(new SectorCoordinates(coord.x + 1, coord.y - 1));
        neighbours.Add(new SectorCoordinates(coord.x - 1, coord.y));
        neighbours.Add(new SectorCoordinates(coord.x + 1, coord.y));
        neighbours.Add(new SectorCoordinates(coord.x - 1, coord.y + 1));
        neighbours.Add(new SectorCoordinates(coord.x, coord.y + 1));
        neighbours.Add(new SectorCoordinates(coord.x + 1, coord.y + 1));
        return neighbours;
    }
}
