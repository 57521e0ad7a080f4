/*
 * Holds a drone in its slot relative to its formation head for duration seconds, matching the
 * leader's rotation and nudging it toward the slot; it ends early when there is no live leader.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Formation Pattern", menuName = "Attack Pattern/Formation")]
public class FormationPattern : DronePattern {
	public float duration = 3;
	public float formationAttraction = 100;
    float timer = 0;
    Vector3 FormationPosition {
        get {
            if(drone.Leader == null){
                return drone.transform.position;
            }
            return drone.Head.transform.TransformPoint(drone.formationPosition);
        }
    }
	public override void UpdatePattern()
    {
		if(drone.Leader == null || !drone.Leader.IsAlive)
		{
			_isComplete = true;
			return;
        }
		Vector3 target = FormationPosition;
		drone.Rigid.rotation = Quaternion.Slerp(drone.Rigid.rotation, drone.Leader.Rigid.rotation, Time.deltaTime * 10);
		drone.Rigid.velocity = drone.transform.forward * drone.speed;
        // The offset is clamped to 5 units, so with attraction 100 at 60 fps a distant slot adds
        // at most about 8.3 units/s of velocity per frame.
        Vector3 distance = Vector3.ClampMagnitude(target - drone.transform.position, 5);
        Vector3 attraction = distance* Time.deltaTime*formationAttraction;
        drone.Rigid.AddForce(attraction, ForceMode.VelocityChange);
		timer += Time.deltaTime;
        if(timer > duration)
        {
            _isComplete = true;
        }

	}
}
