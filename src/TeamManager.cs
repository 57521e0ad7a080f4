/*
 * Owns the Team instances keyed by TeamId. They come from child objects, and any id requested
 * without one gets a new instance of defaultTeamPrefab. Init registers the children and gives each
 * its starting techs. It then seeds every pair's base disposition, applies startingDispositions in
 * both directions and refreshes each team's technologies. A scheduled slow update rebuilds the set
 * of teams that have a ship able to see the player ship. Two static layer masks are built lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeamManager : Manager<TeamManager>
{
	public Color friendlyColor;
	public Color enemyColor;
	public List<BaseStat> defaultStats;
	public List<TeamDisposition> startingDispositions;
	public Team defaultTeamPrefab;
	public bool visualizeAI;
	public AIVisualizer aiVisualizerPrefab;

	static LayerMask threatMask;
	static LayerMask collisionMask;

	HashSet<Team> canSeePlayer = new HashSet<Team>();
	Dictionary<TeamId, Team> teamLookup;

	public static Team GetTeam(TeamId teamId)
	{
		// teamLookup is assigned at the start of Init, so the GetTeam calls inside Init do not run
		// Init again.
		if (Instance.teamLookup == null)
		{
			Instance.Init();
		}
		if (!Instance.teamLookup.ContainsKey(teamId))
		{
			// Ids with no child Team get a fresh instance, parented here and named after the id,
			// which later lookups return.
			var teamInstance = GameObject.Instantiate(Instance.defaultTeamPrefab);
			teamInstance.teamId = teamId;
			teamInstance.transform.parent = Instance.transform;
			teamInstance.name = teamId.ToString();
			Instance.teamLookup[teamId] = teamInstance;
		}
		return Instance.teamLookup[teamId];
	}

	static void SetBaseDisposition(TeamId team1, TeamId team2, float value)
	{
		var team = GetTeam(team1);
		team.SetBaseDisposition(team2, value);
	}

	public static float GetDisposition(TeamId team1, TeamId team2)
	{
		var team = GetTeam(team1);
		if (team != null)
		{
			return team.GetDisposition(team2);
		}
		return 0;
	}

	public static void DamageIncident(TeamId victim, TeamId aggressor, float amount)
	{
		var team = GetTeam(victim);
		team.DamageIncident(aggressor, amount);
	}

	void Start()
	{
		GameTaskManager.ScheduleTask(SlowUpdate, 1f, 0.1f, 0.5f);
	}

	public override void Init()
	{
		teamLookup = new Dictionary<TeamId, Team>();
		foreach (Transform t in transform)
		{
			var team = t.GetComponent<Team>();
			if (team == null)
			{
				Debug.LogWarning(this + " expected child objects to have Team component");
				continue;
			}
			// Starting techs are recorded before the duplicate check, so a skipped duplicate's
			// techs still go under the shared teamId.
			TechnologyManager.AddStartingTechs(team);
			if (teamLookup.ContainsKey(team.teamId))
			{
				Debug.LogWarning("Duplicate entry for " + team.teamId);
				continue;
			}
			teamLookup[team.teamId] = team;
		}
		// Seeding covers every enum value and creates default teams for ids with no child. Self
		// pairs get 100 and all others 0, overwriting any earlier base values, so
		// startingDispositions must be applied afterward.
		foreach (TeamId t in Enum.GetValues(typeof(TeamId)))
		{
			foreach (TeamId t2 in Enum.GetValues(typeof(TeamId)))
			{
				if (t == t2)
				{
					GetTeam(t).SetBaseDisposition(t2, 100);
				}
				else
				{
					GetTeam(t).SetBaseDisposition(t2, 0);
				}
			}
		}
		foreach (var td in startingDispositions)
		{
			// Set both ways so the pair is symmetric; a later entry for the same pair overwrites
			// an earlier one.
			SetBaseDisposition(td.team1, td.team2, td.disposition);
			SetBaseDisposition(td.team2, td.team1, td.disposition);
		}
		foreach (TeamId t in Enum.GetValues(typeof(TeamId)))
		{
			var team = GetTeam(t);
			team.UpdateTechnologies();
		}
	}

	IEnumerable SlowUpdate()
	{
		// The set is rebuilt from scratch each run, so a team drops out once none of its ships can
		// see the player.
		canSeePlayer.Clear();
		if (Player.PlayerShip != null)
		{
			foreach (var ship in GameWorld.ActiveShips)
			{
				if (VisibilityManager.CanShipSee(ship, Player.PlayerShip.Visible))
				{
					// The HashSet keeps each team once even when several of its ships see the
					// player.
					canSeePlayer.Add(ship.Owner.Team);
				}
			}
		}
		yield return null;
	}

	public static LayerMask ThreatLayerMask
	{
		get
		{
			// A mask value of 0 marks it as not built yet. If none of the named layers exist it
			// stays 0 and is rebuilt on every access.
			if (threatMask == 0)
			{
				threatMask = LayerMask.GetMask(new string[] {
					"Ship",
					"Obstacle",
					"Drone",
					"Missile"
				});
			}
			return threatMask;
		}
	}

	public static LayerMask CollisionLayerMask
	{
		get
		{
			if (collisionMask == 0)
			{
				collisionMask = LayerMask.GetMask(new string[] {
					"Ship",
					"Obstacle"
				});
			}
			return collisionMask;
		}
	}
}
