/*
 * Integer grid position of a sector, used as a dictionary key by the universe generator. Equality
 * and hashing use both components.
 */
using System;
using UnityEngine;

[Serializable]
public struct SectorCoordinates
{
    public int x;
    public int y;

    public SectorCoordinates(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public SectorCoordinates(Vector2 vector2)
    {
        // Mathf.Round sends halves to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
        x = (int) Mathf.Round(vector2.x);
        y = (int) Mathf.Round(vector2.y);
    }

    public Vector2 Vector2
    {
        get { return new Vector2(x, y); }
    }

    public static bool operator ==(SectorCoordinates c1, SectorCoordinates c2)
    {
        return c1.x == c2.x && c1.y == c2.y;
    }

    public static bool operator !=(SectorCoordinates c1, SectorCoordinates c2)
    {
        return !(c1 == c2);
    }

    public override string ToString()
    {
        return "Sector Coordinates (" + x + "," + y + ")";
    }

    public override int GetHashCode()
    {
        // Example: (3,1) hashes to 20003. Colliding hashes only slow lookups, since Equals decides
        // key identity.
        return y * 20000 + x;
    }

    public override bool Equals(object obj)
    {
        return obj is SectorCoordinates && this == (SectorCoordinates) obj;
    }
}
