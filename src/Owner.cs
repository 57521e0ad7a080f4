/*
 * Ties an object to a team by TeamId and looks up the Team through TeamManager for disposition and
 * enemy checks. It saves and restores the id as OwnerData.
 */
using UnityEngine;

[System.Serializable]
public class OwnerData
{
	public TeamId teamId;
}

public class Owner : MonoBehaviour, IPersistentComponent, ISaveable<object> {

	public TeamId teamId;

	public Team Team
	{
		get
		{
			return TeamManager.GetTeam(teamId);
		}
	}

	public float Disposition(Owner other)
	{
		// A missing other owner counts as neutral, 0.
		if (other == null)
		{
			return 0;
		}
		return Team.GetDisposition(other.teamId);
	}

	public bool IsEnemy(Owner other)
	{
		return Team.IsEnemy(other);
	}

	public object GetSaveData()
	{
		return new OwnerData {
			teamId = teamId
		};
	}

	public void LoadFromData(object data)
	{
		if (data is OwnerData)
		{
			teamId = ((OwnerData) data).teamId;
		}
		else
		{
			// Any other data type is logged, and teamId keeps its current value.
			Debug.LogError("Invalid component data: " + data);
		}
	}
}
