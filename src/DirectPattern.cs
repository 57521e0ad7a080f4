/*
 * Steers a drone at the target's lead position and completes once the drone, inside squared
 * distance 10 (about 3.2 units), starts getting farther away again.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Direct Pattern", menuName = "Attack Pattern/Direct Pattern")]
public class DirectPattern : DronePattern {

    float dSqr;
    public override void Init(Drone drone)
    {
		base.Init(drone);

		dSqr = Vector3.SqrMagnitude(Position - drone.TargetPos);

	}
    public override void UpdatePattern()
    {
		Vector3 toTarget = drone.TargetPos - Position;
		float sqrDist = Vector3.SqrMagnitude(toTarget);
		if(sqrDist<10 && sqrDist > dSqr){
			_isComplete = true;
		}else{
			dSqr = sqrDist;
		}
		TurnToTarget(InterceptPosition);
	}
}
