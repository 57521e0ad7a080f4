/*
 * Turns armorRating into a threat score (50 gives 0.5) and appends the rating to the inherited
 * stats text.
 */
using UnityEngine;

public class ArmorModule : ShipModule
{
	public int armorRating;

	public override float ThreatLevel {
		get {
			float damageReduction = armorRating / 100f;
			return damageReduction;
		}
	}

	public override string StatsDescription {
		get {
			string result = base.StatsDescription;
			result += "\nArmor: " + armorRating;
			return result;
		}
	}
}
