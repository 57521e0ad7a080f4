/*
 * Drone pattern that steers toward a point circling the target on the horizontal plane at
 * orbitDistance, and finishes after one full revolution.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Orbit", menuName = "Attack Pattern/Orbit Point")]
public class OrbitPoint : DronePattern {
   
    public float orbitDistance;
    public float period;
    float startAngle;
    float angle;

    public override void Init(Drone drone) {
        base.Init(drone);
        startAngle = 0;
        angle = startAngle;
    }

    public override void UpdatePattern() {
        // Advances 2π radians per period. With period 4 the angle grows by about 1.57 each second,
        // so the pattern completes just after 4 s.
        angle += (2*Mathf.PI)/period * Time.deltaTime;
        Vector3 target = new Vector3(drone.TargetPos.x + Mathf.Cos(angle) * orbitDistance, 0, drone.TargetPos.z + Mathf.Sin(angle) * orbitDistance);
        
        TurnToTarget(target, 1);

        if(angle > startAngle + 2*Mathf.PI) {
            _isComplete = true;
        }
    }

}
