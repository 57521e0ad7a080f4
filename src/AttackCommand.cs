/*
 * Scores attacking a target ship: the value stays zero for a missing target or owner, or unless
 * the team disposition toward that owner is -1 or lower, and then grows with aggression and falls
 * with distance.
 */
using UnityEngine;

public struct AttackCommand : ICommand
{
	private float value;

	public Ship target;

	public AttackCommand(ShipAI ai, Ship target)
	{
		this.value = 0;
		this.target = target;

		if (target == null || target.Owner == null)
			return;

		float disposition = TeamManager.GetDisposition (ai.Team.teamId, target.Owner.teamId);
		if (disposition <= -1)
		{
			float baseValue = -disposition * ai.aggressionFactor;

			float distance = Vector3.Distance (ai.Ship.Position, target.Position);
			// Dividing by distance/100 leaves the score unchanged at 100 units; e.g. disposition
			// -2, aggression 1, distance 400 gives 2 / 4 = 0.5.
			baseValue /= distance * 0.01f;

			value = baseValue;
		}
	}

	public float Value
	{
		get
		{
			return value;
		}
	}

	public override string ToString ()
	{
		return "Attack " + target + " (" + value.ToString("0.##") + ")";
	}

}
