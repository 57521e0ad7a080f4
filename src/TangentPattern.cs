using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Tangent Pattern", menuName = "Attack Pattern/Tangent Pattern")]
public class TangentPattern : DronePattern {

    public float distance;
    public float orbits;

    float lastAngleDegrees;
    float totalDegrees = 0;

    public override void Init(Drone drone) {
        base.Init(drone);

        //turn smoothing
        Vector3 fromTarget = Position - drone.TargetPos;
        lastAngleDegrees = Mathf.Atan2(fromTarget.z, fromTarget.x) * Mathf.Rad2Deg;
    }

    public override void UpdatePattern() {

        Vector3 fromTarget = Position - drone.TargetPos;
        // The tangent point sits on the desired circle along the line from the target through the
        // drone.
        Vector3 tangent = drone.TargetPos + fromTarget.normalized * distance;
        // Perpendicular to the radius in the horizontal plane, giving the sideways direction that
        // carries the drone around the target.
        Vector3 cross = Vector3.Cross(fromTarget, Vector3.up);

        //this part of the code creates a target at first that is a tangent point, then it lerps that with
        //the actual target to make for a smooth return to the desired distance
        Vector3 tangentAhead = tangent + cross;
        float magnitude = fromTarget.magnitude;
        // Fraction of the desired radius the drone is off by, e.g. distance 50 at range 75 gives
        // 0.5; values above 1 clamp in Lerp so the drone heads straight back to the circle.
        float percentOff = Mathf.Abs(distance-magnitude) / distance;
        Vector3 target = Vector3.Lerp(tangentAhead, tangent, percentOff);
        TurnToTarget(target, 1);

        float angleDegrees = Mathf.Atan2(fromTarget.z, fromTarget.x) * Mathf.Rad2Deg; 
        totalDegrees += Mathf.DeltaAngle(lastAngleDegrees, angleDegrees);
        lastAngleDegrees = angleDegrees;
        // Completes after orbits full laps, counted with DeltaAngle so crossing ±180 degrees does
        // not jump.
        if (Mathf.Abs(totalDegrees) > orbits*360) {
            _isComplete = true;
        }
    }


}
