/*
 * A StatModule that also carries a Position of FRONT, LEFT, RIGHT or REAR.
 */
using UnityEngine;

public class StabilizerModule : StatModule
{
    public enum Position
    {
        FRONT,
        LEFT,
        RIGHT,
        REAR
    }

    public Position position;
}
