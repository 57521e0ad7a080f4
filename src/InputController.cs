/*
 * Turns player input into commands on the player's ship each frame: thrust, turning, hop, turbo,
 * turret aim and fire, missiles and missile lock. Update keeps one device scheme at a time and
 * switches when the other device shows activity. It then runs either the keyboard-and-mouse path
 * or the gamepad path, which is GamepadControl followed by GamepadMovement and GamepadWeapons.
 * Both paths share the cruise state: holding near-full forward for longer than cruiseDelay latches
 * full thrust until the player pulls back. Missile lock comes from cycling through enemies in
 * range, sorted by distance, or from right-clicking near a ship.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InputController : MonoBehaviour {

	public enum InputDevice {MouseKeyboard, Gamepad};

	/// <summary>
	/// _playerShip is refreshed from Player.PlayerShip at the start of every Update. _missileLock
	/// is the current missile target and is changed only through the MissileLock property.
	/// </summary>
	Ship _playerShip, _missileLock;

	/// <summary>
	/// The device scheme starts as mouse and keyboard. Update flips it whenever the other device
	/// shows activity.
	/// </summary>
	InputDevice _input = InputDevice.MouseKeyboard;

	// Seconds before cruise is available.
	public float cruiseDelay = 3.0f;
	/// <summary>
	/// Cruise latches only when this is true and cruiseTimer has passed cruiseDelay. While it stays
	/// false, cruiseTimer still counts, but cruise never starts.
	/// </summary>
	public bool cruiseEnabled = false;

	/// <summary>
	/// Seconds since the missile lock last changed. CycleMissileLock ignores calls made less than
	/// 0.2 s after a change, so holding a button that calls it every frame steps at most about five
	/// times a second.
	/// </summary>
	float lockTimer = 0.0f;
	/// <summary>
	/// Seconds of unbroken near-full forward input. It drops back to zero as soon as the input
	/// falls below the threshold or cruise is cancelled.
	/// </summary>
	float cruiseTimer = 0.0f;
	bool cruiseOn = false;

	/// <summary>
	/// Sets z to the camera's height before ScreenToWorldPoint, so the result lies that far from
	/// the camera. For a camera looking straight down from height h, this puts the point on the y =
	/// 0 plane.
	/// </summary>
	Vector3 MousePosition {
		get {
			Vector3 point = Input.mousePosition;
			point.z = Camera.main.transform.position.y;
			point = Camera.main.ScreenToWorldPoint(point);
			return point;
		}
	}

	/// <summary>
	/// The setter acts only when the target actually changes. Assigning the same ship again does
	/// not replay the lock sound or reset lockTimer. Null is passed to the edge radar too, but the
	/// sound plays only for a new target.
	/// </summary>
	public Ship MissileLock {
		get { return _missileLock; }
		set {
			if (_missileLock != value) {
				_missileLock = value;
				if (_missileLock != null) {
					Manager<UIManager>.Instance.edgedar.MissileLock = _missileLock;
				}
				else {
					Manager<UIManager>.Instance.edgedar.MissileLock = null;
				}
				if (_missileLock != null) {
					SoundManager.PlayUI(UISound.MISSILE_LOCK);
				}
				lockTimer = 0.0f;
			}
		}
	}

	public string InteractHelp {
		get {
			return _input == InputDevice.MouseKeyboard ? "Press 'Enter'" : "Press the 'X' button";
		}
	}

	/// <summary>
	/// Gives the Health of the locked ship's bridge, or null with no lock. Missiles.Fire receives
	/// it as the target.
	/// </summary>
	Health MissileLockTarget {
		get {
			return _missileLock != null ? _missileLock.Bridge.Health : null;
		}
	}

	/// <summary>
	/// Nothing runs without a player ship or outside the IN_GAME context, and lockTimer advances
	/// only here. The device switch happens before dispatch, so the very frame a device is touched
	/// is handled by that device's path.
	/// </summary>
	void Update() {
		_playerShip = Player.PlayerShip;
		if (_playerShip == null) return;

		if (GameManager.Context == GameManager.GameContext.IN_GAME) {

			// Any transition, blocking or not, drops cruise, so a latched full thrust never
			// carries through one.
			if (GameManager.Transition != null)
				cruiseOn = false;
			
			if (_input == InputDevice.MouseKeyboard) {
				if (IsControllerActive()) _input = InputDevice.Gamepad;
			}
			else {
				if (IsMouseKeyboardActive()) _input = InputDevice.MouseKeyboard;
			}

			if (_input == InputDevice.MouseKeyboard) KeyboardControl();
			else GamepadControl();

			lockTimer += Time.deltaTime;
		}
	}

	void OptionsMenu() {
        Manager<UIManager>.Instance.menuPanel.Show();
	}

	/// <summary>
	/// Escape, scroll zoom and the middle-button map toggle are checked before the
	/// blocking-transition return. They keep working while a transition blocks controls, and
	/// everything from thrust onward is skipped.
	/// </summary>
	void KeyboardControl() {

		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (GameManager.Context == GameManager.GameContext.IN_GAME) {
				OptionsMenu();
			}
		}

		if (_playerShip == null) return;

		if (Input.GetAxis("Mouse ScrollWheel") != 0) {
			Manager<Player>.Instance.cameraController.Zoom (Input.GetAxis("Mouse ScrollWheel"));
		}
		if (Input.GetMouseButtonDown(2)) {
			Manager<Player>.Instance.cameraController.IsMapMode = !Manager<Player>.Instance.cameraController.IsMapMode;
		}

		if (GameManager.Transition != null && GameManager.Transition.BlocksControls)
			return;
		
		// Raw thrust comes from the Vertical axis. The cruise branch below then overrides it with
		// 1.0 while cruise is on.
		_playerShip.Engines.ThrustImpulse = Input.GetAxis ("Vertical");

		if (cruiseOn) {

			_playerShip.Engines.ThrustImpulse = 1.0f;

			// Stop cruise when pulling back
			if (Input.GetAxis("Vertical") < 0) {
				cruiseOn = false;
				cruiseTimer = 0.0f;
			}
		}
		// Check for cruise
		else {
			// Example: with cruiseDelay 3 and Vertical held at 1.0, cruiseTimer grows by each
			// frame's deltaTime and cruise latches once it passes 3 s. Dipping to 0.85 for one
			// frame resets the count to zero.
			if (Input.GetAxis ("Vertical") >= 0.9f)
				cruiseTimer += Time.deltaTime;
			else
				cruiseTimer = 0.0f;

			if (cruiseTimer > cruiseDelay && cruiseEnabled) {
				cruiseOn = true;
			}
		}

		_playerShip.Engines.TurnImpulse = Input.GetAxis("Horizontal");

		// Pressing E starts the hopper. Once it is engaged, the hop executes on the first frame E
		// is no longer held, so the hop fires on release.
		if (!_playerShip.Engines.HopEngaged) {
			if (Input.GetKeyDown(KeyCode.E)) {
				_playerShip.Engines.StartHopper();
			}
		}
		else if (!Input.GetKey(KeyCode.E)) {
			_playerShip.Engines.ExecuteHop();
		}

		_playerShip.Turrets.FireTarget = MousePosition;

		// Turbo is on only while a Shift key is held and the player's team has the ENGINES_TURBO
		// tech. Every other case writes false each frame.
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
			if (Player.Team.HasTech ("ENGINES_TURBO")) {
				Player.PlayerShip.Engines.TurboOn = true;
			} else {
				Player.PlayerShip.Engines.TurboOn = false;
			}
		}
		else {
			Player.PlayerShip.Engines.TurboOn = false;
		}
            
		if (Player.PlayerShip.Missiles.HasModules) {
			if (Input.GetKeyDown(KeyCode.Tab)) {
				CycleMissileLock();
			}
		}

		if (Input.GetKeyDown(KeyCode.X)) {
			if (Player.Interactable != null) {
				Player.Interactable.Interact();
			}
		}

		// Missiles fire on every frame Space is held and the launcher reports ready. The target
		// may be null when there is no lock.
		if (Player.PlayerShip.Missiles.IsReadyToFire) {
			if (Input.GetKey(KeyCode.Space)) {
				Player.PlayerShip.Missiles.Fire(MissileLockTarget);
			}
		}

		// Set the firing flag.
		if (!MapManager.IsMapMode)
                _playerShip.Turrets.Firing = Input.GetMouseButton(0);

        // The warm-up sound plays on the press frame, even in map mode where the firing flag is
        // not updated.
        if (Input.GetMouseButtonDown(0)) {
				SoundManager.PlaySound(SoundManager.GameSound.TURRET_WARMUP, Player.PlayerPosition, 0.15f);
		}

		// Right click replaces the lock with the ship under the cursor, or clears it when nothing
		// is close enough.
		if (Input.GetMouseButtonDown(1)) {
			RightClickLock();
		}
	}

	/// <summary>
	/// Camera zoom moves a fixed 0.01 per frame while a shoulder button is held. Map toggle,
	/// interact and the options menu are handled before the blocking-transition return, so they
	/// still work during blocking transitions.
	/// </summary>
	void GamepadControl() {

		if (Input.GetKey(KeyCode.JoystickButton4))
			Manager<Player>.Instance.cameraController.Zoom (-0.01f);
		if (Input.GetKey(KeyCode.JoystickButton5))
			Manager<Player>.Instance.cameraController.Zoom (0.01f);
		if (Input.GetKeyDown(KeyCode.JoystickButton3))
			Manager<Player>.Instance.cameraController.IsMapMode = !Manager<Player>.Instance.cameraController.IsMapMode;

		// Button X - interact
		if (Input.GetKeyDown(KeyCode.JoystickButton2)) {
			if (Player.Interactable != null) {
				Player.Interactable.Interact();
			}
		}

        if (Input.GetKeyDown(KeyCode.JoystickButton7)) {
			OptionsMenu();
		}

		if (GameManager.Transition != null && GameManager.Transition.BlocksControls)
			return;
		
		GamepadMovement();
		GamepadWeapons();
	}

	/// <summary>
	/// The left stick is read as a desired direction on the world x-z plane. forward is the cosine
	/// between that direction and the ship's heading, and thrust is stick magnitude times that
	/// cosine. Example: a full stick along the heading gives thrust 1; at 60° it gives 0.5; at 90°
	/// or more, or with the stick centred, it takes the backward branch, which sets thrust to 0 and
	/// cancels cruise.
	/// </summary>
	void GamepadMovement() {

		float vertical = Input.GetAxis ("Vertical");
		float horizontal = Input.GetAxis ("Horizontal");
		Vector3 input = new Vector3 (horizontal, 0.0f, vertical);

		float forward = Vector3.Dot (input.normalized, _playerShip.transform.forward);

		// Up crossed with forward gives the ship's right-hand side in the horizontal plane. The
		// sign of the stick's projection onto it picks the turn direction, and Mathf.Sign gives +1
		// for zero.
		Vector3 right = Vector3.Cross (Vector3.up, _playerShip.transform.forward);
		float rightSign = Mathf.Sign(Vector3.Dot (input, right));

		// Vector3.Angle is unsigned, from 0 to 180, so the direction comes from rightSign. Turn
		// impulse is angle / 60: 30° to the right gives 0.5, and a stick straight behind gives ±3.
		float turnAngle = Vector3.Angle (input, _playerShip.transform.forward);

		if (cruiseOn) {
			// Held by Cruise
			_playerShip.Engines.ThrustImpulse = 1.0f;

			// Stop cruise when move in the other direction
			if (input.magnitude * forward < 0.0f) {
				cruiseOn = false;
				cruiseTimer = 0.0f;
			}
		}
		// Forward: thrust ahead
		else if (input.magnitude * forward > 0.0f) {
			_playerShip.Engines.ThrustImpulse = input.magnitude * forward;

			// Check for cruise start
			if (input.magnitude > 0.9f)
				cruiseTimer += Time.deltaTime;
			else
				cruiseTimer = 0.0f;
			
			if (cruiseTimer > cruiseDelay && cruiseEnabled) {
				cruiseOn = true;
			}

		} else { // Backward
			_playerShip.Engines.ThrustImpulse = 0.0f;
			cruiseOn = false;
			cruiseTimer = 0.0f;
		}

		// Turning
		if (input.magnitude > 0.0f && Mathf.Abs(turnAngle) > 0.01f) {
			if (rightSign < 0) {
				_playerShip.Engines.TurnImpulse = -turnAngle / 60.0f;
			}
			else {
				_playerShip.Engines.TurnImpulse = turnAngle / 60.0f;
			}
		}
		// Setting course but not turning...
		else {
			_playerShip.Engines.TurnImpulse = 0.0f;
		}

        // Any nonzero left trigger value turns turbo on for that frame.
        if (Input.GetAxis("Left Trigger") != 0) {
            _playerShip.Engines.TurboOn = true;
        }
        else {
            _playerShip.Engines.TurboOn = false;
        }

		// Hop works like the keyboard path, with button 8 in place of E: press to start the
		// hopper, release to execute.
		if (!_playerShip.Engines.HopEngaged) {
			if (Input.GetKeyDown(KeyCode.JoystickButton8)) {
				_playerShip.Engines.StartHopper();
			}
		}
		else if (!Input.GetKey(KeyCode.JoystickButton8)) {
			_playerShip.Engines.ExecuteHop();
		}
	}

	/// <summary>
	/// The right stick aims at a point offset from the ship by up to twice the turret range, and
	/// turrets fire only while the stick is deflected. Example: aimX 0.5 with range 100 puts the
	/// target 100 units along +x. The stick Y value is subtracted from z.
	/// </summary>
	void GamepadWeapons() {
		if (_playerShip == null) return;

		float aimX = Input.GetAxis ("Right Stick X Axis");
		float aimY = Input.GetAxis ("Right Stick Y Axis");

		if (aimX != 0.0f || aimY != 0.0f) {
			Vector3 aim = _playerShip.Position;
			aim.x += aimX * _playerShip.Turrets.Range * 2.0f;
			aim.z -= aimY * _playerShip.Turrets.Range * 2.0f;
			_playerShip.Turrets.FireTarget = aim;
			_playerShip.Turrets.Firing = true;
		}
		else {
			_playerShip.Turrets.Firing = false;
		}

		// Missiles are fired on every frame the right trigger reads nonzero, with the current lock
		// target or null.
		if (Input.GetAxis ("Right Trigger") != 0.0f) {
			_playerShip.Missiles.Fire (MissileLockTarget);
		}
			
		if (Player.PlayerShip.Missiles.HasModules) {
			// Button 1 is polled with GetKey, so a held button cycles repeatedly. The 0.2 s
			// lockTimer check in CycleMissileLock limits the rate.
			if (Input.GetKey(KeyCode.JoystickButton1)) {
				CycleMissileLock();
			}
		}
	}

	/// <summary>
	/// Mouse movement always counts. A key press counts only when no controller input is active on
	/// that frame.
	/// </summary>
	bool IsMouseKeyboardActive() {
		if (Input.anyKeyDown && !IsControllerActive()) return true;
		if (Input.GetAxis ("Mouse X") != 0.0f ||  Input.GetAxis ("Mouse Y") != 0.0f) return true;
		return false;
	}

	/// <summary>
	/// Active means any of the four stick axes is nonzero or any of joystick buttons 0 to 19 is
	/// held.
	/// </summary>
	bool IsControllerActive() {
		if (Input.GetAxis ("Left Stick X Axis") != 0.0f || Input.GetAxis ("Left Stick Y Axis") != 0.0f ||
			Input.GetAxis ("Right Stick X Axis") != 0.0f || Input.GetAxis ("Right Stick Y Axis") != 0.0f) return true;
		if (Input.GetKey (KeyCode.JoystickButton0) || Input.GetKey(KeyCode.JoystickButton1) || Input.GetKey(KeyCode.JoystickButton2) || Input.GetKey(KeyCode.JoystickButton3) ||
			Input.GetKey (KeyCode.JoystickButton4) || Input.GetKey(KeyCode.JoystickButton5) || Input.GetKey(KeyCode.JoystickButton6) || Input.GetKey(KeyCode.JoystickButton7) ||
			Input.GetKey (KeyCode.JoystickButton8) || Input.GetKey(KeyCode.JoystickButton9) || Input.GetKey(KeyCode.JoystickButton10) || Input.GetKey(KeyCode.JoystickButton11) ||
			Input.GetKey (KeyCode.JoystickButton12) || Input.GetKey(KeyCode.JoystickButton13) || Input.GetKey(KeyCode.JoystickButton14) || Input.GetKey(KeyCode.JoystickButton15) ||
			Input.GetKey (KeyCode.JoystickButton16) || Input.GetKey(KeyCode.JoystickButton17) || Input.GetKey(KeyCode.JoystickButton18) || Input.GetKey(KeyCode.JoystickButton19)) return true;
		return false;
	}

	/// <summary>
	/// Builds the list of valid targets sorted nearest first. With no lock, it takes the nearest
	/// one. With an empty list, it keeps the current lock. With a single candidate, it locks that
	/// one. Otherwise it steps to the neighbour, wrapping at both ends: with [A, B, C] locked on C,
	/// forward gives A. A lock that is no longer valid has index -1, so forward picks the nearest
	/// and backward picks the farthest.
	/// </summary>
	void CycleMissileLock(bool forward = true) {
		if (_playerShip == null) return;
		if (lockTimer < 0.2f) return;

		// Build a sorted list.
		List<Ship> shipsByDistance = new List<Ship>();
		foreach (Ship ship in GameWorld.ActiveShips) {
			if (ValidMissileLock(ship)) shipsByDistance.Add(ship);
		}
		// List.Sort is not stable, so ships at exactly equal distances can come out in either
		// order.
		shipsByDistance.Sort(DistanceCompare);

		if (_missileLock == null) {
			if (shipsByDistance.Count > 0) {
				MissileLock = shipsByDistance[0];
			}
		}
		else if (shipsByDistance.Count == 0) {
			return;
		}
		else if (shipsByDistance.Count == 1) {
			MissileLock = shipsByDistance[0];
		}
		else {
			int index = shipsByDistance.IndexOf(_missileLock);
			int next;
			if (forward) next = index + 1;
			else next = index - 1;
			if (next >= shipsByDistance.Count) next = 0;
			if (next < 0) next = shipsByDistance.Count - 1;
			MissileLock = shipsByDistance[next];
		}
	}
		
	// order by distance
	int DistanceCompare(Ship ship1, Ship ship2) {
		// Squared distances keep the same order as real distances without a square root. They are
		// measured from Player.PlayerPosition, which is the ship's centre of mass.
		float ship1dist = Vector3.SqrMagnitude(ship1.Position - Player.PlayerPosition);
		float ship2dist = Vector3.SqrMagnitude(ship2.Position - Player.PlayerPosition);
		if (ship1dist < ship2dist) return -1;
		if (ship1dist > ship2dist) return 1;
		return 0;
	}

	/// <summary>
	/// A valid target is non-null, alive, owned by an enemy of the player's owner, and within
	/// missile range of the player ship.
	/// </summary>
	bool ValidMissileLock(Ship candidate) {
		if (candidate == null || !candidate.IsAlive) return false;
		if (!_playerShip.Owner.IsEnemy(candidate.Owner)) return false;
		float distance = Vector3.Distance(_playerShip.Position, candidate.Position);
		if (distance > _playerShip.Missiles.Range) return false;
		return true;
	}

	/// <summary>
	/// Picks the ship nearest to the cursor's world point, counting only ships whose radius plus 2
	/// covers the cursor. Example: a ship of radius 5 at distance 6 qualifies because 6 &lt; 7.
	/// There is no enemy check, and when no ship qualifies the lock becomes null.
	/// </summary>
	void RightClickLock() {
		Vector3 mousePosition = MousePosition;
		float closestDistance = float.MaxValue;
		Ship closestObject = null;
		foreach (Ship ship in GameWorld.ActiveShips) {
			float distance = Vector3.Distance(mousePosition, ship.Position);
			// Both conditions must hold. A ship closer to the cursor but outside its own radius
			// plus 2 is passed over.
			if (distance < closestDistance && distance < (ship.Radius + 2)) {
				closestObject = ship;
				closestDistance = distance;
			}
		}
		MissileLock = closestObject;
	}

}
