/*
 * Teaches the research screen: it unlocks and highlights the research button, waits for the player
 * to enter that area, then locks leave, command and shipyard and shows guidance messages around
 * the first research. OnPlayerResearch sets researchComplete, which AwaitResearch polls, and
 * Complete unlocks the three buttons again.
 */
using UnityEngine;

public class Mission100Research : Mission
{
	public Sprite sciencePortrait;
	public string scienceName;
	[TextArea(2, 4)]
	public string help1;
	[TextArea(2, 4)]
	public string help2;
	[TextArea(2, 4)]
	public string choseSuggested;
	[TextArea(2, 4)]
	public string choseDifferent;
	[TextArea(2, 4)]
	public string helpFinished;
	public CrewMessage message1, message2, message3, message4;

	private bool researchComplete = false;
	private Technology researched = null;

	public override void Activate()
	{
		base.Activate();

		Manager<UIManager>.Instance.stationScreen.researchButton.Button.interactable = true;
		Manager<UIManager>.Instance.stationScreen.researchButton.AttractMode = true;

        // Remove then add keeps one subscription when Activate runs again.
        GameEventManager.ResearchEvent -= OnPlayerResearch;
        GameEventManager.ResearchEvent += OnPlayerResearch;

        AddPhase(AwaitPlayerEntry);
		AddPhase(AwaitContinue);
		AddPhase(Help2);
		AddPhase(AwaitContinue);
		AddPhase(AwaitResearch);
		AddPhase(ResearchComplete);
		AddPhase(AwaitContinue);
		AddPhase(Complete);
	}

	void AwaitPlayerEntry()
	{
		if (GameManager.Context != GameManager.GameContext.STATION)
			return;
		// Waits until PhaseTime reaches 1 before reacting.
		if (PhaseTime < 1)
			return;
		// The area test runs only while docked, so the buttons lock only after the player opens
		// the research area.
		if (Manager<UIManager>.Instance.stationScreen.CurrentArea == Manager<UIManager>.Instance.stationScreen.research)
		{
			Manager<UIManager>.Instance.stationScreen.leaveButton.Button.interactable = false;
            Manager<UIManager>.Instance.stationScreen.commandButton.Button.interactable = false;
            Manager<UIManager>.Instance.stationScreen.shipyardButton.Button.interactable = false;
			ShowCrewMessage(message1, true, true);
			NextPhase();
		}
	}

	void Help2()
	{
		ShowCrewMessage(message2, true, true);
		NextPhase();
	}

	void AwaitResearch()
	{
		// Stays on this phase until OnPlayerResearch has fired.
		if (researchComplete)
			NextPhase();
	}

	void ResearchComplete()
	{
		ShowCrewMessage(message3, true, true);
		NextPhase();
	}

	void OnPlayerResearch(object sender, ResearchEventArgs researchEventArgs)
	{
		// Any research event counts, and the handler unsubscribes itself, so only the first one is
		// stored in researched.
		researchComplete = true;
		researched = researchEventArgs.tech;
		GameEventManager.ResearchEvent -= OnPlayerResearch;
	}

	public override void Complete()
	{
		base.Complete();

		Manager<UIManager>.Instance.stationScreen.leaveButton.Button.interactable = true;
        Manager<UIManager>.Instance.stationScreen.commandButton.Button.interactable = true;
        Manager<UIManager>.Instance.stationScreen.shipyardButton.Button.interactable = true;
    }
}
