/*
 * Places its sector and recurses like any control, but its own linking step adds no edges.
 */
using UnityEngine;

public class DisconnectedControl : ControlSector
{
    public override void ConnectTo(XenoUniverseGenerator universe, ControlSector end, System.Random random)
    {
        // do nothing
    }
}
