/*
 * Drone pattern that keeps turning toward a point beside the drone, so it spins in place. It
 * finishes after turns full rotations of its heading.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Spin Pattern", menuName = "Attack Pattern/Spin Pattern")]
public class SpinPattern : DronePattern {

    Quaternion lastRotation;
    #region Turn Smoothing
    float lastAngleDegrees;
    float totalDegrees = 0;
    public float turns = 1;
    public float turnMultiplier = 1;
    #endregion

    public override void Init(Drone drone) {
        base.Init(drone);

        //turn smoothing
        lastAngleDegrees = Mathf.Atan2(drone.transform.forward.z, drone.transform.forward.x) * Mathf.Rad2Deg;
    }

    public override void UpdatePattern() {

        // The cross of forward and up is perpendicular to the facing, so the aim point always sits
        // off to one side.
        Vector3 cross = Vector3.Cross(drone.transform.forward, drone.transform.up);
        Vector3 target = drone.transform.position + cross;
        TurnToTarget(target, turnMultiplier);

        //to prevent a possible jump from -175 to 175, we have to use incremental updates to the total turn
        //angle
        float angleDegrees = Mathf.Atan2(drone.transform.forward.z, drone.transform.forward.x) * Mathf.Rad2Deg;
        // DeltaAngle gives the signed shortest step, so summing steps counts whole rotations in
        // either direction.
        totalDegrees += Mathf.DeltaAngle(lastAngleDegrees, angleDegrees);
        lastAngleDegrees = angleDegrees;

        // Example: turns 1.5 completes once more than 540 degrees have been turned.
        if (Mathf.Abs(totalDegrees) > turns * 360) {
            _isComplete = true;
        }

    }


}
