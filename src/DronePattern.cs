/*
 * Base for per-drone attack behaviours: Init binds the drone, subclasses run UpdatePattern each
 * frame and set _isComplete to finish, and they share helpers for a lead-adjusted aim point and
 * for rate-limited steering.
 */
using UnityEngine;

public abstract class DronePattern : ScriptableObject {
	protected Drone drone;
	protected bool _isComplete;

	public Vector3 Position { get { return drone.transform.position; } }
	protected Vector3 InterceptPosition {get {
		Vector3 targetVelocity = Vector3.zero;
		if(drone.TargetRigid != null)
		{
			targetVelocity = drone.TargetRigid.velocity;
		}
		return Intercept.FirstOrderIntercept(drone.transform.position, Vector3.zero, drone.speed, drone.TargetPos, targetVelocity);
	}}
	public bool IsComplete { get { return _isComplete; } }
	/// <summary>
	/// Executes the pattern.
	/// </summary>
	public abstract void UpdatePattern();

	public virtual void Init(Drone drone){
		this.drone = drone;
	}

	/// <summary>
	/// Turns towards a particular target.
	/// </summary>
	/// <param name="targetPos">Target position.</param>
	protected void TurnToTarget(Vector3 targetPos, float turnMultiplier = 1)
	{
        Vector3 toTarget = targetPos - Position;
        float forwardAngle = Mathf.Atan2(drone.transform.forward.z, drone.transform.forward.x);
        float targetAngle = Mathf.Atan2(toTarget.z, toTarget.x);
        // Heading difference in the XZ plane, wrapped into (-π, π] so the drone turns the short
        // way; a 340° difference becomes -20°.
        float angle = forwardAngle - targetAngle;
        while (angle <= -Mathf.PI) angle += 2 * Mathf.PI;
        while (angle > Mathf.PI) angle -= 2 * Mathf.PI;
        // The turn per frame is capped at turnRate times the multiplier times deltaTime radians,
        // and velocity is then reset to full speed along the new forward.
        float worstTurn = drone.turnRate * turnMultiplier * Time.deltaTime;
        if (angle > worstTurn) angle = worstTurn;
        if (angle < -worstTurn) angle = -worstTurn;
        drone.transform.RotateAround(drone.transform.position, drone.transform.up, angle * Mathf.Rad2Deg);
        drone.Rigid.velocity = drone.transform.forward * drone.speed;
        
    }
}
