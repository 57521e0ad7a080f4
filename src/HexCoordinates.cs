using System;
using UnityEngine;

/// <summary>
/// Axial coordinates of a hex cell: axialX picks the column, axialY moves along it. Equal
/// coordinates are equal keys, so they index dictionaries and sets and are saved as their fields.
/// </summary>
[Serializable]
public struct HexCoordinates : IEquatable<HexCoordinates>
{
    public int axialX;
    public int axialY;

    public static readonly HexCoordinates Origin = new HexCoordinates(0, 0);

    public HexCoordinates(int axialX, int axialY)
    {
        this.axialX = axialX;
        this.axialY = axialY;
    }

    public static bool operator ==(HexCoordinates c1, HexCoordinates c2)
    {
        return c1.axialX == c2.axialX && c1.axialY == c2.axialY;
    }

    public static bool operator !=(HexCoordinates c1, HexCoordinates c2)
    {
        return !(c1 == c2);
    }

    public bool Equals(HexCoordinates other)
    {
        return this == other;
    }

    public override bool Equals(object obj)
    {
        return obj is HexCoordinates && this == (HexCoordinates) obj;
    }

    public override int GetHashCode()
    {
        return axialY * 20000 + axialX;
    }

    public override string ToString()
    {
        return "(" + axialX + "," + axialY + ")";
    }
}
