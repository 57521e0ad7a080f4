/*
 * Holds one team's stats, technologies and its disposition toward other teams. UpdateTechnologies
 * picks the turret projectile prefab from the PLASMA_DMG techs the team holds. It also rebuilds
 * the stat modifiers from manager defaults, this team's own overrides and summed tech modifiers.
 * TurretProjectile then draws a pooled instance of that prefab. Disposition is a base value plus
 * accumulated changes, with the player's view standing in for several team pairs. IsEnemy and
 * IsFriend compare it with -1 and 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class Team : MonoBehaviour
{
	public TeamId teamId;
	public List<BaseStat> teamStats;

	public List<Technology> startingTechs;

	public List<Projectile> turretProjectiles;
	public PlanetEnvironment preferedEnvironment;
	private Projectile turretProjectilePrefab;

	public string DisplayName
	{
		get {
			return teamId.ToString();
		}
	}

	public Projectile TurretProjectile
	{
		get {
			// The pool is looked up by the prefab's name, so UpdateTechnologies must already have
			// chosen a prefab. punchThru is set both ways on every fetch, so the instance always
			// reflects the current tech state.
			var inst = PoolingManager.GetInstance(turretProjectilePrefab.name).GetComponent<Projectile>();
			if (HasTech("PLASMA_PUNCH"))
			{
				inst.punchThru = true;
			}
			else
			{
				inst.punchThru = false;
			}
			return inst;
		}
	}

	public void UpdateTechnologies()
	{
		// Later checks overwrite earlier ones, so the highest tier that has a list entry wins.
		// Example: with PLASMA_DMG_1 and PLASMA_DMG_3 and three entries, DMG_3 needs index 3,
		// which is missing, so index 1 stays.
		if (turretProjectiles.Count > 0)
		{
			turretProjectilePrefab = turretProjectiles[0];
			if (HasTech("PLASMA_DMG_1"))
			{
				if (turretProjectiles.Count > 1)
				{
					turretProjectilePrefab = turretProjectiles[1];
				}
			}
			if (HasTech("PLASMA_DMG_2"))
			{
				if (turretProjectiles.Count > 2)
				{
					turretProjectilePrefab = turretProjectiles[2];
				}
			}
			if (HasTech("PLASMA_DMG_3"))
			{
				if (turretProjectiles.Count > 3)
				{
					turretProjectilePrefab = turretProjectiles[3];
				}
			}
			if (HasTech("PLASMA_DMG_4"))
			{
				if (turretProjectiles.Count > 4)
				{
					turretProjectilePrefab = turretProjectiles[4];
				}
			}
		}

		// Order matters: defaults go first, team overrides replace them, and tech modifiers add on
		// top. Example: default 5, team value 7, techs +1 and +2 give 10.
		statModifiers.Clear();
		foreach (var teamStat in TeamManager.Instance.defaultStats)
		{
			statModifiers[teamStat.stat] = teamStat.value;
		}
		foreach (var teamStat in this.teamStats)
		{
			statModifiers[teamStat.stat] = teamStat.value;
		}
		var technologies = TechnologyManager.GetTeamTechnologies(teamId);
		foreach (var tech in technologies)
		{
			foreach (var mod in tech.statModifiers)
			{
				if (statModifiers.ContainsKey(mod.stat))
				{
					statModifiers[mod.stat] += mod.modifier;
				}
				else
				{
					statModifiers[mod.stat] = mod.modifier;
				}
			}
		}
	}

	Dictionary<Stat, int> statModifiers = new Dictionary<Stat,int>();

	public int GetStatModifier(Stat stat)
	{
		int modifier = 0;
		// A stat that has no entry leaves modifier at 0, so it adds nothing.
		statModifiers.TryGetValue(stat, out modifier);
		return modifier;
	}

	public void DamageIncident(TeamId aggressor, float damage)
	{
		// With the default -0.01, taking 200 damage lowers this team's disposition toward the
		// aggressor by 2.
		AdjustDisposition(aggressor, damage * damageDisposition);
	}

	public void SetBaseDisposition(TeamId other, float disposition)
	{
		baseDispositions[other] = disposition;
	}

	/// <summary>
	/// Changes are kept apart from base values, so SetBaseDisposition does not erase accumulated
	/// changes.
	/// </summary>
	public void AdjustDisposition(TeamId other, float delta)
	{
		if (!dispositionChanges.ContainsKey(other))
		{
			dispositionChanges[other] = delta;
		}
		else
		{
			dispositionChanges[other] += delta;
		}
	}

	public float GetDisposition(TeamId other)
	{
		// The order of checks matters. Same-team queries return 100. Queries about STARCOM,
		// queries made by PLAYER, and STARCOM's view of non-player teams all return the other
		// team's own disposition toward the player. Only the remaining pairs use base plus
		// changes, with a missing base counting as 0.
		if (other == teamId)
		{
			return 100;
		}
		if (other == TeamId.STARCOM)
		{
			return TeamManager.GetDisposition(other, TeamId.PLAYER);
		}
		if (teamId == TeamId.PLAYER)
		{
			return TeamManager.GetDisposition(other, TeamId.PLAYER);
		}
		if (teamId == TeamId.STARCOM && other != TeamId.PLAYER)
		{
			return TeamManager.GetDisposition(other, TeamId.PLAYER);
		}
		var disposition = 0f;
		baseDispositions.TryGetValue(other, out disposition);
		if (dispositionChanges.ContainsKey(other))
		{
			disposition += dispositionChanges[other];
		}
		return disposition;
	}

	public bool IsEnemy(TeamId other)
	{
		// Only values strictly below -1 count as enemy; anything from -1 to 1 is neither enemy nor
		// friend.
		if (GetDisposition(other) < -1.0f)
		{
			return true;
		}
		return false;
	}

	public bool IsEnemy(Owner other)
	{
		if (other == null)
		{
			return false;
		}
		if (GetDisposition(other.teamId) < -1.0f)
		{
			return true;
		}
		return false;
	}

	public bool IsEnemy(Health other)
	{
		if (other == null)
		{
			return false;
		}
		// Dead targets and targets without an owner are never enemies.
		if (!other.IsAlive)
		{
			return false;
		}
		if (other.Owner == null)
		{
			return false;
		}
		if (GetDisposition(other.Owner.teamId) < -1.0f)
		{
			return true;
		}
		return false;
	}

	public bool IsFriend(TeamId other)
	{
		// Only values strictly above 1 count as friend.
		if (GetDisposition(other) > 1.0f)
		{
			return true;
		}
		return false;
	}

	public bool IsFriend(Owner other)
	{
		if (other == null)
		{
			return false;
		}
		if (GetDisposition(other.teamId) > 1.0f)
		{
			return true;
		}
		return false;
	}

	public bool IsFriend(Health other)
	{
		if (other == null)
		{
			return false;
		}
		if (!other.IsAlive)
		{
			return false;
		}
		if (other.Owner == null)
		{
			return false;
		}
		if (GetDisposition(other.Owner.teamId) > 1.0f)
		{
			return true;
		}
		return false;
	}

	public bool HasTech(string techId)
	{
		return TechnologyManager.HasTech(teamId, techId);
	}

	/// <summary>
	/// Multiplies damage into a disposition change; the negative value means damage lowers
	/// disposition.
	/// </summary>
	public float damageDisposition = -0.01f;
	public float minHailDisposition = -3;
	/// <summary>
	/// TeamManager.Init seeds the base values; dispositionChanges collects AdjustDisposition deltas
	/// that are added on top of them.
	/// </summary>
	Dictionary<TeamId, float> baseDispositions = new Dictionary<TeamId, float>();
	Dictionary<TeamId, float> dispositionChanges = new Dictionary<TeamId, float>();
}
