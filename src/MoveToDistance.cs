/*
 * Drone pattern that steers until the drone is within tolerance of a set distance from its target,
 * then marks itself complete.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Distance Pattern", menuName = "Attack Pattern/Move to Distance")]
public class MoveToDistance : DronePattern {

    public float distance;
    public float tolerance = 1;

    public override void UpdatePattern() {
        float d = Vector3.Distance(Position, drone.TargetPos);
        if (Mathf.Abs(d - distance) < tolerance) {
            _isComplete = true;
        }
        else if (d > distance) {
            TurnToTarget(drone.TargetPos, 1);
        }
        else {
            // Too close: aims at the target's position mirrored through the drone, so it turns
            // away. A drone at the origin with the target at (5,0,0) aims at (-5,0,0).
            Vector3 exaggerated = Position - (drone.TargetPos - Position);
            TurnToTarget(exaggerated, 1);
        }
    }
}
