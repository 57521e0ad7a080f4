/*
 * Scores fleeing from another ship, nonzero only when its owner is an enemy: the other ship's
 * threat over local strength plus own threat, scaled by cowardice, lowered by distance past 100
 * and raised as hull integrity drops.
 */
using UnityEngine;

public struct FleeCommand : ICommand
{
	private float value;
	private Ship enemy;

	public FleeCommand(ShipAI ai, Ship other)
	{
		float cowardice = 0;

		if (ai.Team.IsEnemy(other.Owner))
		{
			float threatRatio = other.threatLevel / (ai.localStrength + ai.Ship.threatLevel);
			cowardice = threatRatio * ai.cowardiceFactor;

			float distance = Vector3.Distance (ai.Ship.Position, other.Position);
			if (distance > 100)
				cowardice /= distance * 0.01f;

			// The divisor is clamped at 0.1, so a badly damaged ship multiplies cowardice by at
			// most 10.
			if (ai.Ship.hullIntegrity > 0.1f)
				cowardice /= ai.Ship.hullIntegrity;
			else
				cowardice /= 0.1f;
		}

		this.enemy = other;
		this.value = cowardice;
	}

	public float Value
	{
		get
		{
			return value;
		}
	}

	public Ship Enemy
	{
		get
		{
			return enemy;
		}
	}

	public override string ToString ()
	{
		return "Flee " + enemy + " (" + value.ToString("0.##") + ")";
	}

}
