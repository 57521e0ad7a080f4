using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

/// <summary>
/// Loads anomaly assets from Resources, opens their dialogue encounters and saves their visit
/// counts.
/// </summary>
public class AnomalyManager : Manager<AnomalyManager>, ISaveable<AnomalyManagerData>
{
	public SurveyPanel surveyPanel;
	public SurveyLander landerPrefab;

	// this is used by Dialogue System to look up Lua functions/variables
	public DialogueDatabase database;

	/// <summary>
	/// Keyed by anomaly name and static, so it is shared across all instances.
	/// </summary>
	private static Dictionary<string, int> playerSurveyIndex = new Dictionary<string, int>();
    private static bool initialized = false;

	#region Survey Index Management

	/// <summary>
	/// Returns the index to start at when surveying an anomaly (stored in a dictionary)
	///
	/// It's set to something other than 0 when selecting a survey reward that says
	/// "and increase your chance of finding more valuable results on future scans"
	/// </summary>
	public static int GetSurveyIndex(PlanetAnomaly anomaly)
	{
		if (playerSurveyIndex.ContainsKey(anomaly.name))
		{
			return playerSurveyIndex[anomaly.name];
		}
		// Anomalies with no stored index start at 0.
		return 0;
	}

	/// <summary>
	/// Change the "start at" index when surveying an anomaly
	///
	/// This is mapped from the "nextIndex" Lua variable in dialog trees;
	/// it is typically used to skip early results and give better ones to the player
	/// </summary>
	public static void SetSurveyIndex(PlanetAnomaly anomaly, int index)
	{
		playerSurveyIndex[anomaly.name] = index;
	}
	#endregion

	#region Anomaly Lookup
	/// <summary>
	/// Returns a fresh copy each call; throws if Init has not yet run.
	/// </summary>
	public static List<PlanetAnomaly> Anomalies { get { return new List<PlanetAnomaly>(anomalyLookUp.Values); } }
    private static Dictionary<string, PlanetAnomaly> anomalyLookUp;

	public static PlanetAnomaly GetAnomaly(string surveyId)
	{
        if (anomalyLookUp == null)
        {
            // Lazily loads the anomaly table on the first lookup.
            Instance.Init();
        }

        PlanetAnomaly anom = null;
        // Unknown names yield null rather than an exception.
        anomalyLookUp.TryGetValue(surveyId, out anom);
        return anom;
	}
	#endregion

	public static void OpenAnomaly(PlanetAnomaly anomaly)
	{
		// Clearing before adding leaves only the anomaly database loaded for the survey dialogue.
		DialogueManager.DatabaseManager.Clear();
		DialogueManager.DatabaseManager.Add(Manager<AnomalyManager>.Instance.database);
		DialogueManager.UseDialogueUI(Manager<AnomalyManager>.Instance.surveyPanel.gameObject);
        // visits must be set before StartConversation so the dialogue can branch on it.
        DialogueLua.SetVariable("visits", anomaly.visits);
        // The conversation title must equal the anomaly asset name.
        DialogueManager.StartConversation(anomaly.name);
		SharedLUAUtil.StartInteraction(Manager<AnomalyManager>.Instance.surveyPanel.resourceContainer);
        Debug.Log($"Starting anomaly {anomaly.name}");
	}

    #region Overrides
    public override void Init()
    {
        // The static flag stops the Resources folder from being scanned more than once.
        if (initialized) return;
        base.Init();

        anomalyLookUp = new Dictionary<string, PlanetAnomaly>();
		foreach (var o in Resources.LoadAll("Anomalies", typeof(PlanetAnomaly)))
		{
			PlanetAnomaly anom = (PlanetAnomaly)o;
			// If two assets share a name, the later one replaces the earlier.
			anomalyLookUp[anom.name] = anom;
		}
		Debug.Log($"Loaded {anomalyLookUp.Count} anomalies");
        initialized = true;

    }

    private PlanetAnomaly CreateAnomalyAsset(string id)
    {
        return ScriptableObject.CreateInstance<PlanetAnomaly>();
    }
    #endregion

    #region ISaveable Methods
    public void LoadFromData(AnomalyManagerData data)
	{
		if (!initialized) Init();
		// Saved names with no matching asset are logged and skipped, leaving their visits at the
		// current value.
		foreach (AnomalyData anomalyData in data.anomalyData)
		{
			PlanetAnomaly anom = GetAnomaly(anomalyData.anomalyName);
			if (anom == null)
			{
				Debug.LogWarning($"No such anomaly: {anomalyData.anomalyName}");
				continue;
			}
            anom.LoadFromData(anomalyData);
        }
        
    }

    public AnomalyManagerData GetSaveData()
	{
		AnomalyManagerData data = new AnomalyManagerData();

        // Saves every loaded anomaly, including ones never visited.
        foreach (var anom in anomalyLookUp.Values)
        {
            data.anomalyData.Add(anom.GetSaveData());
        }
        return data;
    }
    #endregion
}

[System.Serializable]
public class AnomalyManagerData
{
	public List<AnomalyData> anomalyData = new List<AnomalyData>();
}
