/*
 * Guides the player to the single warp nexus named by nexusId: once in flight it switches that
 * nexus on and marks it as an objective, shows a crew hint when PhaseTime passes 2, then waits for
 * a warp. OnWarpComplete sets the WARP_COMPLETE flag that IsWarpComplete polls before recording
 * the discovery and completing.
 */
using System;
using UnityEngine;

public class Mission100Nexus : Mission
{
	public const string WARP_COMPLETE = "WARP_COMPLETE";

	public string nexusId;
	public CrewMessage helpMessage;
	public Discovery discovery;
    
	public override void Activate()
	{
        base.Activate();

        GameEventManager.WarpNexusEvent -= OnWarpComplete;
        GameEventManager.WarpNexusEvent += OnWarpComplete;

        Manager<UIManager>.Instance.stationScreen.CommanderAttract();

		AddPhase(InGame);
		AddPhase(CrewHelp);
        AddPhase(IsWarpComplete);
        AddPhase(Complete);
	}

	// Phases

	void InGame()
	{
		if (GameManager.Context == GameManager.GameContext.IN_GAME)
		{
			// If the nexus is not loaded yet, the phase does nothing and tries again.
			PersistentObject item = GameWorld.GetPersistent(nexusId);
			if (item != null)
			{
				WarpNexus nexus = (item as WarpNexus);
                nexus.active = true;
                nexus.EdgedarTarget.Icon.IsObjective = true;
                NextPhase();
			}
		}
	}

	void CrewHelp()
	{
		if (PhaseTime > 2f)
		{
			ShowCrewMessage(helpMessage);
			NextPhase();
		}
	}

    void IsWarpComplete()
    {
        if (missionFlags.Contains(WARP_COMPLETE))
        {
            DiscoveryManager.PlayerDiscovered(discovery);
            NextPhase();
        }
    }

    void OnWarpComplete(object sender, WarpNexusEventArgs warpEvent)
    {
        // The handler does not look at the event arguments, so any warp nexus event sets the flag.
        PersistentObject item = GameWorld.GetPersistent(nexusId);
        if (item != null)
        {
            WarpNexus nexus = (item as WarpNexus);
            nexus.EdgedarTarget.Icon.IsObjective = false;
        }

        missionFlags.Add(WARP_COMPLETE);
    }
}
