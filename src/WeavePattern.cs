/*
 * Drone pattern that aims at a point circling the target with a radius proportional to the current
 * distance, so the drone weaves as it closes in. It never marks itself complete.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Weave Pattern", menuName = "Attack Pattern/Weave Pattern")]
public class WeavePattern : DronePattern {

    public float amplitude;
    public float period;
    float angle = 0;

    public override void Init(Drone drone) {
        base.Init(drone);
        
    }

    public override void UpdatePattern() {
        angle += (2*Mathf.PI)/period * Time.deltaTime;

        float d = Vector3.Distance(Position, drone.TargetPos);

        // Example: 40 units away with amplitude 0.25 gives a 10-unit circle, which shrinks as the
        // drone closes.
        float orbit = d*amplitude;
        Vector3 target = new Vector3(drone.TargetPos.x + Mathf.Cos(angle) * orbit, 0, drone.TargetPos.z + Mathf.Sin(angle) * orbit);

        TurnToTarget(target, 1);
    }


}
