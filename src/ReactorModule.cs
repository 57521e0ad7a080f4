/*
 * Adds energy rate and reserves to the stats text, reading both through the damage-scaled
 * GetModifier.
 */
using UnityEngine;

public class ReactorModule : StatModule
{
	public override string StatsDescription {
		get {
			string result = base.StatsDescription;
			// Integer division drops the remainder, so a modifier of 250 shows as 2 E/S.
			int rate = GetModifier(Stat.ENERGY_PRODUCTION_100) / 100;
			result += "\nRate: " + rate + " E/S";
			result += "\nReserves: " + GetModifier(Stat.ENERGY_RESERVES);

			return result;
		}
	}
}
