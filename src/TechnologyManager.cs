/*
 * Tracks which technologies each team holds, stored as a set of Technology asset names per TeamId.
 * It also resolves those names to assets loaded from a Resources folder. Every static entry point
 * and both save methods run Init first if it has not run. Adding techs refreshes the team's
 * derived stats through UpdateTechnologies. Save data turns the sets into per-team lists, and
 * loading replaces every set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;


[Serializable]
public class TechnologyData
{
	[Serializable]
	public class TeamTechs
	{
		public TeamId teamId;
		public List<string> techIds;
	}

	public List<TeamTechs> teamTechs = new List<TeamTechs>();
}

public class TechnologyManager : Manager<TechnologyManager>, ISaveable<TechnologyData>
{
	public Technology[] technologies;

	/// <summary>
	/// Flag for the lazy Init; NonSerialized keeps it out of serialized state.
	/// </summary>
	[NonSerialized] bool initialized = false;

	// Individual teams will having varying sets of Technologies
	Dictionary<TeamId, HashSet<string>> teamTechs = new Dictionary<TeamId, HashSet<string>>();

	Dictionary<string, Technology> techLookup;

	public override void Init()
	{
		technologies = Resources.LoadAll<Technology>("Technologies");

		techLookup = new Dictionary<string, Technology>();
		foreach (var tech in technologies)
		{
			// Keys are asset names, so tech ids used elsewhere must match asset names exactly; a
			// later asset with the same name replaces an earlier one.
			techLookup[tech.name] = tech;
		}
		Debug.Log("Loaded " + techLookup.Count + " technologies");

		initialized = true;
	}

	public static Technology GetTech(string techId)
	{
		if (!Instance.initialized)
		{
			Instance.Init();
		}
		Technology tech = null;
		// An unknown id leaves tech null, and null is returned.
		Instance.techLookup.TryGetValue(techId, out tech);
		return tech;
	}

	public static void AddTech(Team team, Technology tech)
	{
		if (!Instance.initialized)
		{
			Instance.Init();
		}
		if (!Instance.teamTechs.ContainsKey(team.teamId))
		{
			Instance.teamTechs[team.teamId] = new HashSet<string>();
		}
		// The HashSet ignores duplicates, so adding a tech the team already holds only reruns
		// UpdateTechnologies.
		Instance.teamTechs[team.teamId].Add(tech.name);
		team.UpdateTechnologies();
	}

	public static void AddStartingTechs(Team team)
	{
		if (!Instance.initialized)
		{
			Instance.Init();
		}
		if (!Instance.teamTechs.ContainsKey(team.teamId))
		{
			Instance.teamTechs[team.teamId] = new HashSet<string>();
		}
		foreach (var tech in team.startingTechs)
		{
			Instance.teamTechs[team.teamId].Add(tech.name);
		}
		team.UpdateTechnologies();
	}

	public static bool HasTech(TeamId teamId, Technology tech)
	{
		if (!Instance.initialized)
		{
			Instance.Init();
		}
		// A team that was never given a tech has no entry, so it holds nothing.
		if (!Instance.teamTechs.ContainsKey(teamId))
		{
			return false;
		}
		return Instance.teamTechs[teamId].Contains(tech.name);
	}

	public static bool HasTech(TeamId teamId, string techId)
	{
		if (!Instance.initialized)
		{
			Instance.Init();
		}
		if (!Instance.teamTechs.ContainsKey(teamId))
		{
			return false;
		}
		return Instance.teamTechs[teamId].Contains(techId);
	}

	public static List<Technology> GetTeamTechnologies(TeamId teamId)
	{
		if (!Instance.initialized)
		{
			Instance.Init();
		}
		var result = new List<Technology>();
		if (Instance.teamTechs.ContainsKey(teamId))
		{
			foreach (var techId in Instance.teamTechs[teamId])
			{
				// An id with no loaded asset adds a null entry here.
				result.Add(GetTech(techId));
			}
		}
		return result;
	}

	public void LoadFromData(TechnologyData data)
	{
		if (!Instance.initialized)
		{
			Instance.Init();
		}
		// Clearing first means teams missing from the data lose all their techs; team stat
		// modifiers are left as they were.
		teamTechs.Clear();
		foreach (var td in data.teamTechs)
		{
			teamTechs[td.teamId] = new HashSet<string>(td.techIds);
		}
	}

	public TechnologyData GetSaveData()
	{
		if (!Instance.initialized)
		{
			Instance.Init();
		}
		var data = new TechnologyData();
		foreach (var teamId in teamTechs.Keys)
		{
			var td = new TechnologyData.TeamTechs();
			td.teamId = teamId;
			// The list order is whatever order the set enumerates in.
			td.techIds = new List<string>(teamTechs[teamId]);
			data.teamTechs.Add(td);
		}
		return data;
	}
}
