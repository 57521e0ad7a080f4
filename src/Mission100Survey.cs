/*
 * Has the player chart every planet in the station's sector. SlowCheck recounts unexplored planets
 * in the player's current sector on each call, marking those as objectives, and notes whether a
 * docking station is there; the phases read these values to show a start hint, a one-left hint and
 * a finished message. Completion switches on every active warp nexus and writes a captain's log
 * entry.
 */
using UnityEngine;

public class Mission100Survey : Mission
{

	[TextArea(2, 4)]
	public string departureCheckMessage;
	public CrewMessage startHint;
	public CrewMessage oneLeft;
	public CrewMessage noneLeft;

    private bool inStationSector = false;
    private int unexplored = 0;


    public override void MissionTestSetup()
    {
        base.MissionTestSetup();
    }


    public override void SlowCheck()
	{
		base.SlowCheck();

        if (GameWorld.PlayerSector == null)
        {
            return;
        }
        // Both values are reset before the scan so they describe only the sector the player is in
        // now.
        inStationSector = false;
        unexplored = 0;

        foreach (Transform obj in GameWorld.PlayerSector.transform)
        {
            PlanetInteractable planet = obj.GetComponent<PlanetInteractable>();
            if (planet != null)
            {
                // Example: three planets with two explored gives unexplored 1 and one objective
                // icon; exploring the last clears the icon and the count falls to 0.
                if (!planet.IsExplored)
                {
                    unexplored++;
                    planet.Planet.EdgedarTarget.Icon.IsObjective = true;
                }
                else
                {
                    planet.Planet.EdgedarTarget.Icon.IsObjective = false;
                }
            }

            DockingStation station = obj.GetComponent<DockingStation>();
            if (station != null)
            {
                inStationSector = true;
            }
        }

	}

	public override void Activate()
	{
		base.Activate();

		Manager<UIManager>.Instance.stationScreen.CommanderAttract();
		Manager<UIManager>.Instance.stationScreen.departureCheck = DepartureCheck;
		unexplored = -1;   // not counted yet: a load resumes the phases before the next check

        AddPhase(OutOfStation);
        AddPhase(OneLeft);
        AddPhase(NoneLeft);
		AddPhase(DoNothing);
	}

    void OutOfStation()
    {
        // Waits until the player is flying in a sector that has a docking station.
        if (GameManager.Context == GameManager.GameContext.IN_GAME && inStationSector)
        {
            ShowCrewMessage(startHint);
            NextPhase();
        }
    }

	void OneLeft()
	{
		if (unexplored == 1)
		{
			ShowCrewMessage(oneLeft);
			NextPhase();
		}
		// Both charted before the count: once the hint is gone, NoneLeft ends the survey.
		else if (unexplored == 0 && UIManager.CrewMessage == null)
		{
			NextPhase();
		}
	}

	void NoneLeft()
	{
		// NoneLeft moves the sequence onto DoNothing, which holds it there.
		if (unexplored == 0)
		{
			ShowCrewMessage(noneLeft);
			NextPhase();
			Manager<UIManager>.Instance.stationScreen.CommanderAttract();

			done = true;
		}
	}

	public override void Complete()
	{
		base.Complete();
        foreach (PersistentObject persistent in GameWorld.ActivePersistents)
        {
            if (persistent is WarpNexus)
                (persistent as WarpNexus).active = true;
        }

        LogManager.AddItem("Kite station welcomes " + Player.Instance.playerName + " and the crew of the " + Player.Instance.shipName + ". It's good to have you here, wherever this is.", LogType.CAPTAIN);
    }

	bool DepartureCheck()
	{
		// Blocks departure until the mission has been given.
		if (!given)
		{
			Manager<UIManager>.Instance.alert.ShowAlert(departureCheckMessage, "Attention");
			return false;
		}
		return true;
	}

}
