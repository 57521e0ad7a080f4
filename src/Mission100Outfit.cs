/*
 * Walks the player through the shipyard: it unlocks the shipyard button, grants the listed
 * resources, then steps through crew messages as the player opens the shipyard, loads a blueprint,
 * builds playerBuild and fits three turrets. While it runs, leaving, command and research are
 * locked, and DepartureCheck refuses departure until the mission is complete. Complete unlocks
 * leave and command and activates followUp.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission100Outfit : Mission
{
	public UIButton shipyardButton;
	public ShipyardScreen shipyardScreen;
	public UIButton loadBlueprintButton;
	public ShipBlueprint playerBuild;
	public List<CommodityQuantity> playerResources;
	public Mission followUp;
	public BlueprintPanel blueprintPanel;
	
    public CrewMessage message1, message2, message3, message4, message5;

	[TextArea(2, 4)]
	public string departureCheckMessage;

	public override void Activate()
	{
		base.Activate();

		shipyardButton.Button.interactable = true;
		shipyardButton.AttractMode = true;

		// This runs on each activation, so activating again applies the quantities again.
		foreach (CommodityQuantity dump in playerResources)
		{
			Player.AdjustResourceQty(dump.commodity, dump.quantity);
		}

		AddPhase(AwaitPlayerShipyard);
		AddPhase(AwaitContinue);
		AddPhase(Message2);
		AddPhase(AwaitBlueprintPanel);
		// DoNothing holds the sequence here; OnBlueprintBuild calls NextPhase when playerBuild is
		// built.
		AddPhase(DoNothing);
		AddPhase(Await3Turrets);
		AddPhase(AwaitContinue);
		AddPhase(Complete);

		Manager<UIManager>.Instance.stationScreen.departureCheck = DepartureCheck;
	}

	void AwaitPlayerShipyard()
	{
		if (GameManager.Context != GameManager.GameContext.STATION)
			return;
		if (PhaseTime < 1)
			return;
		if (Manager<UIManager>.Instance.stationScreen.CurrentArea == Manager<UIManager>.Instance.stationScreen.shipyard)
		{
			ShowCrewMessage(message1, true, true);
			Manager<UIManager>.Instance.stationScreen.leaveButton.Button.interactable = false;
            Manager<UIManager>.Instance.stationScreen.commandButton.Button.interactable = false;
            Manager<UIManager>.Instance.stationScreen.researchButton.Button.interactable = false;
			NextPhase();
		}
	}

	void Message2()
	{
		ShowCrewMessage(message2, false, true);		
		loadBlueprintButton.AttractMode = true;
		NextPhase();
	}

	void AwaitBlueprintPanel()
	{
		if (blueprintPanel.gameObject.activeSelf)
		{
			ShowCrewMessage(message3, false, true);
			// Subscribed only once the panel is open, so builds made before that point do not
			// advance the mission.
			GameEventManager.BlueprintBuildEvent += OnBlueprintBuild;
			NextPhase();
		}
	}

	void OnBlueprintBuild(object sender, BlueprintEventArgs args)
	{
		if (args.blueprint == playerBuild)
		{
			GameEventManager.BlueprintBuildEvent -= OnBlueprintBuild;
			ShowCrewMessage(message4, false, true);
			NextPhase();
		}
	}

	void Await3Turrets()
	{
		int count = 0;
		foreach (ShipModule module in Player.PlayerShip.Modules)
		{
			if (module is TurretModule)
				count++;
		}
		// More than two means at least three turrets: two leave the phase waiting, three advance
		// it.
		if (count > 2)
		{
			ShowCrewMessage(message5, true, true);
			NextPhase();
		}
	}

	public override void Complete()
	{
		base.Complete();

		UIManager.CrewMessage = null;
		Manager<UIManager>.Instance.stationScreen.leaveButton.Button.interactable = true;
        Manager<UIManager>.Instance.stationScreen.commandButton.Button.interactable = true;

        Manager<UIManager>.Instance.stationScreen.CommanderAttract();

		followUp.Activate();
	}

	// Start
	bool DepartureCheck()
	{
		// This check waits for completion, not just for the mission being given as in the other
		// missions.
		if (!IsComplete)
		{
			Manager<UIManager>.Instance.alert.ShowAlert(departureCheckMessage, "Attention");
			return false;
		}
		return true;
	}
}
