/*
 * Interface for objects that expose readable and writable hex coordinates.
 */
using UnityEngine;

public interface IHexCell
{
    HexCoordinates Coordinates { get; set; }
}
