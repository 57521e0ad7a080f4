/*
 * Serializable node linking a Technology to its branch and an optional prerequisite. Its
 * properties ask TechnologyManager whether the player holds the tech or its prerequisite.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[Serializable]
public class TechNode
{
    public Technology technology;
	[ReadOnly] public TechBranch branch;
	public List<TechBranch> branches;

	[ReadOnly] public string preRequisiteTechId;
	[ReadOnly] public float researchProgress;

	public bool PlayerResearched
	{
		get
		{
			// The lookup uses the asset's name, matching how TechnologyManager keys its records.
			return TechnologyManager.HasTech(TeamId.PLAYER, technology.name);
		}
	}

	public bool Available
	{
		get
		{
			// A null or empty prerequisite id makes the node available immediately.
			if (String.IsNullOrEmpty(preRequisiteTechId))
			{
				return true;
			}
			return TechnologyManager.HasTech(TeamId.PLAYER, preRequisiteTechId);
		}
	}

	public Technology PreRequisite
	{
		get
		{
			if (String.IsNullOrEmpty(preRequisiteTechId))
			{
				return null;
			}
			return TechnologyManager.GetTech(preRequisiteTechId);
		}
	}
}
