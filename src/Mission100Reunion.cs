/*
 * Starts the reunion mission by drawing attention to the commander and locking the research and
 * shipyard buttons; completion is left to Mission.
 */
using UnityEngine;

public class Mission100Reunion : Mission
{
	public override void Activate()
	{
		base.Activate();

		Manager<UIManager>.Instance.stationScreen.CommanderAttract();

		Manager<UIManager>.Instance.stationScreen.researchButton.Button.interactable = false;
		Manager<UIManager>.Instance.stationScreen.shipyardButton.Button.interactable = false;
	}

	public override void Complete()
	{
		base.Complete();
	}
}
