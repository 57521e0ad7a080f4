/*
 * A singleton manager that holds the player's ship and per-frame player state, which other code
 * reads through static accessors. Update samples the ship's centre-of-mass position and velocity
 * from its Rigidbody, or projects the position forward when no Rigidbody is cached. That position
 * drives both the hostile scan behind InCombat and the choice of which interactable has focus.
 * Saving and loading pack the ship, coordinates and names into PlayerData. Loading rebuilds the
 * ship through GameWorld and assigns it through the PlayerShip setter, which reparents it under
 * this object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Player : Manager<Player>, ISaveable<PlayerData> {

	/// <summary>
	/// An enemy ship closer than this to PlayerPosition sets InCombat for that frame.
	/// </summary>
	public const float HOSTILE_RANGE = 270.0f;
	public const float INTERACTION_RADIUS = 20.0f;

	public CameraController cameraController;

	public string playerName;
	public string shipName;

	Ship _playerShip;
	Rigidbody _playerRigid;
	/// <summary>
	/// The last velocity read from the Rigidbody, reused to project the position when no Rigidbody
	/// is cached.
	/// </summary>
	Vector3 playerVelocity;
	/// <summary>
	/// World position of the ship's centre of mass, updated in Update, so readers see the value
	/// from the latest Update.
	/// </summary>
	Vector3 lastPlayerPosition;

	// Value accessors
	public static Ship PlayerShip {
		get { return Instance._playerShip; }
		// A replaced ship is moved back under the current sector's transform. The new ship is
		// parented under this manager and its Rigidbody is cached for the position sampling in
		// Update.
		set {
			if (Instance._playerShip != null) {
				Debug.LogWarning ("Replacing existing player ship");
				// Player ship logically always resides in the current sector.
				if (GameWorld.PlayerSector != null) {
					Instance._playerShip.transform.parent = GameWorld.PlayerSector.transform;
				}
			}
			Instance._playerShip = value;
			if (Instance._playerShip != null) {
				Instance._playerShip.transform.parent = Instance.transform;
				Instance._playerRigid = Instance._playerShip.GetComponent<Rigidbody>();
			}
		}
	}

	public static Team Team {
		get {
			return TeamManager.GetTeam(TeamId.PLAYER);
		}
	}

	/// <summary>
	/// Reading gives 0 without a ship, but writing goes straight to the ship's commodities and
	/// needs one.
	/// </summary>
	public static int ResearchPoints {
		get {
			if (PlayerShip == null) return 0;
			else return PlayerShip.Commodities.GetCurrent(Commodity.RESEARCH_POINTS);
		}
		set {
			PlayerShip.Commodities.SetCurrent (Commodity.RESEARCH_POINTS, value);
		}
	}

	public static Vector3 PlayerPosition {
		get { return Instance.lastPlayerPosition; }
	}

	[NonSerialized] Interactable currentInteractable;
	public static Interactable Interactable {
		get {
			return Instance.currentInteractable;
		}
	}

	/// <summary>
	/// Updates the world coordinates first, then places the ship at the local x and z with y = 0. A
	/// player ship must exist.
	/// </summary>
	public static void JumpToSuperCoordinates(SuperCoordinates coordinates) {
		GameWorld.PlayerCoordinates = coordinates;
		Player.PlayerShip.transform.position = new Vector3 (coordinates.localX, 0.0f, coordinates.localZ);
	}

	// Are there any red ships nearby?
	static bool hostilesNear = false;
	/// <summary>
	/// Recomputed each Update only while a player ship exists. Without one, it keeps its last
	/// value.
	/// </summary>
	public static bool InCombat {
		get { return hostilesNear; }
	}

	// API
	// Used by bases for inventory transactions.
    public static int GetResourceQty(Commodity commodity) {
		// Reading is guarded against a missing ship, while SetResourceQty and AdjustResourceQty
		// below assume a ship exists.
		if (PlayerShip != null) return PlayerShip.Commodities.GetCurrent(commodity);
		else return 0;
	}

	public static void SetResourceQty(Commodity commodity, int value) {
        PlayerShip.Commodities.SetCurrent(commodity, value);
	}

	public static void AdjustResourceQty(Commodity commodity, int delta) {
		PlayerShip.Commodities.Adjust(commodity, delta);
	}

	public static bool PlayerHasTech(string techId) {
        return TechnologyManager.HasTech(TeamId.PLAYER, techId);
	}

	/// <summary>
	/// Filled through RegisterInteractable. Entries that compare equal to null are dropped at the
	/// end of each InteractionCheck.
	/// </summary>
	public List<Interactable> interactables = new List<Interactable> ();

	// Runtime behavior ========================================================================================

	void Update() {

		// Example of the projection branch: at 10 units/s the position keeps advancing while
		// velocity is scaled by 0.99 every frame, so after 100 frames it is about 3.7 units/s. The
		// decay is per frame, not per second.
		if (Instance._playerRigid != null) {
			lastPlayerPosition = Instance._playerShip.transform.TransformPoint (Instance._playerRigid.centerOfMass);
			playerVelocity = Instance._playerRigid.velocity;
		}
		// Projection... for those sectors without a physical player ship.
		else {
			lastPlayerPosition += playerVelocity * Time.deltaTime;
			playerVelocity *= 0.99f;
		}


		// Scans every active ship and sets the flag when any enemy of the player's owner is within
		// HOSTILE_RANGE of PlayerPosition.
		if (PlayerShip != null) {
			hostilesNear = false;
			foreach (Ship ship in GameWorld.ActiveShips) {
				if (ship == null) continue;
				if (ship.Owner.IsEnemy(PlayerShip.Owner)) {
					if (Vector3.Distance(ship.Position, PlayerPosition) < HOSTILE_RANGE) {
						hostilesNear = true;
					}
				}
			}
		}

		InteractionCheck ();
	}

	public static void RegisterInteractable(Interactable interactable) {
		Instance.interactables.Add (interactable);
	}

	// Manager ========================================================================================

	public override void Init() {}

	// Saveable ========================================================================================

	public PlayerData GetSaveData() {
		// A save without a ship only logs a warning. Coordinates and names are still written and
		// the data is returned.
		PlayerData data = new PlayerData ();

		if (_playerShip != null)
			data.playerShipData = _playerShip.GetSaveData () as ShipData;

		if (data.playerShipData == null) {
			Debug.LogWarning ("No player ship data");
		}

        data.playerCoordinates = GameWorld.PlayerCoordinates;
        data.playerName = playerName;
        data.shipName = shipName;

		return data;
	}

	/// <summary>
	/// Coordinates are restored even when ship data is missing. Names are restored only together
	/// with the ship.
	/// </summary>
	public void LoadFromData(PlayerData data) {

		GameWorld.PlayerCoordinates = data.playerCoordinates;

		if (data.playerShipData == null) {
			Debug.LogWarning ("No playership data");
		}
		else {
			// The loaded ship is then shifted so that its centre of mass, not its transform
			// origin, lands on the saved local coordinates. If the centre of mass sits 1 unit
			// ahead of the origin, the origin ends up 1 unit behind the target.
			PersistentObject obj = GameWorld.LoadPersistent (data.playerShipData);
			Debug.Log ("Loaded player ship at " + data.playerCoordinates);
            // Set its position in the sector. Note what player ship might not be right on top
			// of the station it is docked to - it will be close by.
			obj.transform.position += data.playerCoordinates.LocalCoordinates - obj.transform.TransformPoint(obj.GetComponent<Rigidbody>().centerOfMass);
			Ship ship = obj.GetComponent<Ship> ();
			PlayerShip = ship;
			playerName = data.playerName;
			shipName = data.shipName;
		}
	}

	// Iterate over all registered interactable objects and find the closest one.
	void InteractionCheck() {
		// Focus goes to the nearest interactable that allows interaction and is within its own
		// radius. Focus calls happen only when the winner changes: the old one gets ClearFocus and
		// the new one gets SetAsFocus. Losing all candidates leaves no focus.
		float closestDistance = float.MaxValue;
		Interactable closest = null;

		// Check all objects...
		foreach (Interactable interactable in interactables) {
			if (interactable == null) continue;
			if (!interactable.CanPlayerInteract) continue;

			float dist = Vector3.Distance(PlayerPosition, interactable.transform.position);
			if (dist < closestDistance) {
				if (dist < interactable.radius) {
					closestDistance = dist;
					closest = interactable;
				}
			}
		}

		if (closest != currentInteractable) {
			if (currentInteractable != null) {
				currentInteractable.ClearFocus();
				currentInteractable = null;
			}
			if (closest != null) {
				closest.SetAsFocus();
				currentInteractable = closest;
			}
		}

		// Remove null items.
		interactables.RemoveAll(item => item == null);
	}
}
