/*
 * Replaces the direct link to a connected control with a chain of `steps` intermediate sectors.
 * The sectors are spaced evenly along the straight line, each pushed off it by a random offset and
 * moved to the nearest free coordinate. Start, intermediaries and end are then joined in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeanderingControl : ControlSector {

    public SectorGenerator intermediaryGenerator;

	public int steps;

	public float jitter;

	public override void ConnectTo(XenoUniverseGenerator universe, ControlSector end, System.Random random)
	{
		if (steps == 0)
		{
		    // If no steps, default to standard connection
		    base.ConnectTo(universe, end, random);
			return;
		}

		Vector2 diff = end.coordinates.Vector2 - coordinates.Vector2;
        // Example: from (0,0) to (6,0) with steps 2, step is (2,0), so the nominal nodes are at
        // (2,0) and (4,0).
        Vector2 step = diff/(steps+1);
		float jitterMax = step.magnitude;
        List<SectorNodePlacement> stepPlacements = new List<SectorNodePlacement>();
        stepPlacements.Add(universe.GetPlacement(coordinates));
		for (int i = 0; i < steps; i++)
		{
			Vector2 castNode = coordinates.Vector2 + step*(i + 1);
			float angle = (float) random.NextDouble()*Mathf.PI*2;
			// The offset is a fraction of one step's length: with jitter 0.5 and a step of length
			// 2, a node moves up to 1 unit in a random direction.
			float distance = ((float) random.NextDouble())*jitter*jitterMax;
			castNode.x += Mathf.Cos(angle) * distance;
			castNode.y += Mathf.Sin(angle) * distance;
			// The rounded point is shifted to the nearest empty cell, so intermediaries never land
			// on an already placed sector while the search succeeds.
			SectorCoordinates node = universe.FloodFindPlacement(new SectorCoordinates(castNode), universe.IsEmpty);
			stepPlacements.Add(universe.PlaceNode(node, intermediaryGenerator, random));
		}
	    stepPlacements.Add(universe.GetPlacement(end.coordinates));
	    for (int i = 0; i < stepPlacements.Count - 1; i++)
	    {
	        JoinPlacements(stepPlacements[i], stepPlacements[i + 1]);
	    }
	}
}
