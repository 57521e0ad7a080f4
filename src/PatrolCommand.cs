/*
 * Scores patrolling toward a target: own-team and enemy ships and stars score zero, a warp nexus a
 * flat 0.25, and other targets score only once patrolAge reaches the AI's patrol memory, scaled by
 * curiosity and reduced by distance.
 */
using UnityEngine;

public struct PatrolCommand : ICommand
{
	private PersistentObject _target;
	private float _value;

	public PatrolCommand(ShipAI ai, PersistentObject target, float patrolAge)
	{
		this._target = target;
		// Every struct field must be assigned before an instance method like CalculateValue may be
		// called from the constructor.
		this._value = 0;
		this._value = CalculateValue (ai, target, patrolAge);
	}

	public PersistentObject Target
	{
		get
		{
			return _target;
		}
	}

	public float Value
	{
		get
		{
			return _value;
		}
	}

	private float CalculateValue (ShipAI ai, PersistentObject target, float patrolAge)
	{
		if (target is Ship)
		{
			if (((Ship) target).Owner.Team == ai.Team)
				return 0;
			if (ai.Team.IsEnemy (((Ship) target).Owner))
				return 0;
		}

		if (target is Star)
			return 0;
		if (target is WarpNexus)
			return 0.25f;

		float result = 0;

		// Patrol goal
		if (patrolAge >= ai.patrolMemory)
		{
			result = patrolAge / ai.patrolMemory;
			result *= ai.curiosityFactor;

			float distance = Vector3.Distance (ai.transform.position, target.Position);
			// Targets farther than one sector score zero; e.g. age twice the memory, curiosity 1,
			// distance 400 gives 2 / 4 = 0.5.
			if (distance > SuperCoordinates.SECTOR_SIZE)
				return 0;
			if (distance > 100)
				result /= distance * 0.01f;
		}

		return result;
	}

	public override string ToString ()
	{
		return "Patrol " + _target + " (" + _value.ToString ("0.##") + ")";
	}

}
