/*
 * Supplies integer stat modifiers from the serialized statValues list. The first call to
 * GetModifier or GetModifies builds the stat list and lookup table. A duplicated stat keeps its
 * last entry in the lookup but appears twice in the list. Entries flagged damageEfficacy scale by
 * Efficacy and round, e.g. 10 at 0.6 gives 6; stats not listed return 0.
 */
using UnityEngine;
using System.Collections.Generic;



public class StatModule : ShipModule, IStatModifier {

	public List<ModuleStat> statValues;

	private List<Stat> _modifies;
	private Dictionary<Stat, ModuleStat> statLookup;

	[System.NonSerialized]
	private bool initialized = false;

	public int GetModifier(Stat stat)
	{
		if (!initialized)
		{
			Init();
		}

		int value;
		if (statLookup.ContainsKey(stat))
		{
			ModuleStat m = statLookup[stat];
			if (m.damageEfficacy)
			{
				value = (int)Mathf.Round(m.value * Efficacy);
			}
			else
			{
				value = m.value;
			}
		}
		else
		{
			return 0;
		}

		return value;
	}

	public int GetModifier(Stat stat, Vector3 coordinates)
	{
		// The position-based overload gives 0 for every stat.
		return 0;
	}

	public List<Stat> GetModifies()
	{
		if (!initialized)
		{
			Init();
		}

		return _modifies;
	}

	void Init()
	{
		_modifies = new List<Stat>();
		statLookup = new Dictionary<Stat, ModuleStat>();

		foreach (ModuleStat moduleStat in statValues)
		{
			_modifies.Add(moduleStat.stat);
			statLookup[moduleStat.stat] = moduleStat;
		}

		initialized = true;
	}
}
