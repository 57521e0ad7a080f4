/*
 * Asset describing one technology: its name, description, research cost and integer stat
 * modifiers, which Team.UpdateTechnologies adds to a team's stats.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName="Technology", menuName="Technology")]
public class Technology : ScriptableObject
{
	public string techName;

	[TextArea(3, 5)]
	public string description;

	public int researchPoints;

	public List<ConstantStatModifier> statModifiers;
}

[System.Serializable]
public class ConstantStatModifier
{
	public Stat stat;
	public int modifier;
}
