/*
 * Owns every mission as a child object, indexed by the child's name. Init builds that lookup,
 * deactivates each mission object and schedules SlowUpdate, which calls SlowCheck on the active
 * ones. Saving writes one record per child under its name, and loading matches records back by
 * that name, skipping unknown ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionManager : Manager<MissionManager>, ISaveable<MissionManagerData>
{
    /// <summary>
    /// Init builds this manager's lookup only once, even if LoadFromData calls it first.
    /// </summary>
    private bool initialized = false;

	public static Mission GetMission(string missionId)
	{
		// An id not in the lookup throws KeyNotFoundException; LoadFromData checks ContainsKey
		// first.
		return Instance.missionLookUp[missionId];
	}

	private Dictionary<string, Mission> missionLookUp;

	public override void Init()
	{
        if (initialized)
            return;

        base.Init();

		missionLookUp = new Dictionary<string, Mission>();

		// set all mission to awaiting state
		foreach (Transform child in transform)
		{
			Mission mission = child.GetComponent<Mission>();
			// Children with the same name share one key, and the later one replaces the earlier.
			missionLookUp[child.name] = mission;
			mission.gameObject.SetActive(false);
		}

        GameTaskManager.ScheduleTask(this.SlowUpdate, 1f, .1f, 1f);

		initialized = true;
	}

	private IEnumerable SlowUpdate()
	{
		// each slow update runs the slow check of all active missions
		foreach (Mission mission in missionLookUp.Values)
		{
			if (mission.IsActive)
				mission.SlowCheck();
		}

		// Each enumeration makes one pass over the missions and then yields once.
		yield return null;
	}

    // Persistence

    public void LoadFromData(MissionManagerData data)
    {
        if (!initialized)
            Init();
        foreach (MissionData missionData in data.missions)
        {
            Mission mission = missionLookUp.ContainsKey(missionData.missionId) ? GetMission(missionData.missionId) : null;
            if (mission == null)
            {
                Debug.LogWarning("No such mission: " + missionData.missionId);
                continue;
            }
            mission.LoadFromData(missionData);
        }
    }

    public MissionManagerData GetSaveData()
    {
        MissionManagerData data = new MissionManagerData();

        foreach (Transform child in transform)
        {
            Mission mission = child.GetComponent<Mission>();
            MissionData missionData = mission.GetSaveData();
            // The object name is the key Init used, which lets LoadFromData find this mission
            // again.
            missionData.missionId = child.gameObject.name;
            data.missions.Add(missionData);
        }

        return data;
    }

}

public class MissionManagerData
{
    public List<MissionData> missions = new List<MissionData>();
}
