using System;
using UnityEngine;

/// <summary>
/// The station interface opened on docking: its buttons open the shipyard and research areas,
/// hail the commander and leave. The game stays in the STATION context while it is open.
/// </summary>
public class StationHub : MonoBehaviour {

	public ShipyardScreen shipyard;
	public ResearchScreen research;

	public UIButton shipyardButton;
	public UIButton researchButton;
	public UIButton commandButton;
	public UIButton leaveButton;

	[Tooltip("Title of the channel opened by the command button")]
	public string commandTitle = "Station Commander";

	/// <summary>
	/// Asked before leaving; a check that refuses shows its own alert. Missions set it.
	/// </summary>
	[NonSerialized]
	public Func<bool> departureCheck;

	private StationScreen _currentArea;

	public StationScreen CurrentArea {
		get { return _currentArea; }
	}

	public void OpenStation() {
		if (GameManager.Context == GameManager.GameContext.STATION) {
			return;
		}
		GameManager.Context = GameManager.GameContext.STATION;
		UIManager.ShowHUD = false;
		gameObject.SetActive (true);
		// Areas start closed; the player picks one with the buttons.
		if (shipyard != null) {
			shipyard.gameObject.SetActive (false);
		}
		if (research != null) {
			research.gameObject.SetActive (false);
		}
		_currentArea = null;
		SoundManager.PlayUI (UISound.OPEN_STATION);
	}

	/// <summary>
	/// Points the player at the commander, who has something to say.
	/// </summary>
	public void CommanderAttract() {
		commandButton.AttractMode = true;
	}

	// Button actions

	/// <summary>
	/// Hands the player's ship to the shipyard, lines the build grid up with it and opens the area.
	/// </summary>
	public void OpenShipyard() {
		Ship ship = Player.PlayerShip;
		if (ship == null) {
			Debug.LogWarning ("No player ship for the shipyard");
			return;
		}
		Shipbuilder.IsGridActive = true;
		Transform grid = Manager<Shipbuilder>.Instance.shipGrid.transform;
		grid.position = ship.moduleContainer.position;
		grid.rotation = ship.moduleContainer.rotation;
		grid.localScale = ship.moduleContainer.lossyScale;
		shipyard.shipGrid = Manager<Shipbuilder>.Instance.shipGrid;
		Camera shipCamera = Manager<Shipbuilder>.Instance.shipCamera;
		if (shipCamera != null) {
			// The ship camera looks straight down on the ship from its own height, bow up the view.
			Vector3 cameraPosition = ship.transform.position;
			cameraPosition.y += Mathf.Max (shipCamera.transform.position.y - ship.transform.position.y, 10f);
			shipCamera.transform.position = cameraPosition;
			shipCamera.transform.rotation = Quaternion.Euler (90f, ship.moduleContainer.eulerAngles.y, 0f);
			shipyard.cameraTexture.sourceCamera = shipCamera;
		}
		shipyard.Ship = ship;
		OpenArea (shipyard);
	}

	public void OpenResearch() {
		OpenArea (research);
	}

	/// <summary>
	/// Hails the station commander.
	/// </summary>
	public void OpenCommand() {
		commandButton.AttractMode = false;
		ConversationManager.OpenConversation (ActorId.STATION, commandTitle);
	}

	/// <summary>
	/// Leaves only when the departure check, if any, allows it.
	/// </summary>
	public void LeaveStation() {
		if (departureCheck != null && !departureCheck ()) {
			return;
		}
		CloseArea ();
		Shipbuilder.IsGridActive = false;
		gameObject.SetActive (false);
		SoundManager.PlayUI (UISound.CLOSE_STATION);
		UIManager.ShowHUD = true;
		GameManager.Context = GameManager.GameContext.IN_GAME;
	}

	/// <summary>
	/// Closes the open area, if another, and opens this one through StationScreen.Open.
	/// </summary>
	public void OpenArea(StationScreen area) {
		if (area == null || area == _currentArea) {
			return;
		}
		CloseArea ();
		if (area != shipyard) {
			Shipbuilder.IsGridActive = false;
		}
		_currentArea = area;
		area.Open ();
	}

	void CloseArea() {
		if (_currentArea != null) {
			_currentArea.Close ();
			// The hide animation ends with the area out of view.
			_currentArea.gameObject.SetActive (false);
			_currentArea = null;
		}
	}
}
