/*
 * Moves the player ship to a destination in three phases. WARP_OUT shrinks the ship toward
 * shipScale, then switches to map mode and MOVE. MOVE drives the ship toward a target placed
 * overshoot units past the destination and leaves map mode once under 500 units away. Within
 * overshoot units it enters WARP_IN: it spawns a flash, marks the nearest warp nexus as traversed
 * and reports the warp. WARP_IN grows the ship back and ends once the scale test and a 1-unit
 * distance test both pass. Every frame the ship also turns toward the target.
 */
using UnityEngine;

public class WarpTransition : GameTransition
{
	enum WarpState
	{
		WARP_OUT,
		MOVE,
		WARP_IN
	}

	/// <summary>
	/// Controls stay blocked until the ship starts warping in.
	/// </summary>
	public override bool BlocksControls
	{
		get {
			if (state == WarpState.WARP_OUT || state == WarpState.MOVE)
			{
				return true;
			}
			return false;
		}
	}

	public GameObject warpFlashPrefab;

	[System.NonSerialized] public SuperCoordinates origin;
	[System.NonSerialized] public SuperCoordinates destination;
	public Vector3 shipScale;

	GameObject flashInstance;
	Vector3 normalScale;
	public float topSpeed = 300;
	public float overshoot = 80; 	/* How far beyond desired dest. jump will target */

	WarpState state = WarpState.WARP_OUT;

	void Start()
	{
		state = WarpState.WARP_OUT;
		// Captured here so EndTransition can restore the ship's exact starting scale.
		normalScale = Player.PlayerShip.transform.localScale;
		flashInstance = Instantiate(warpFlashPrefab);
		flashInstance.transform.position = Player.PlayerPosition;
		adjustedMapDest = destination.MapCoordinates;
		var offset = (destination.MapCoordinates - GameWorld.PlayerCoordinates.MapCoordinates).normalized;
		// The offset is one map unit long, so dividing by SECTOR_SIZE turns overshoot into map
		// units. The target therefore lies overshoot units, as distance measures them, beyond the
		// destination along the approach.
		adjustedMapDest += offset / SuperCoordinates.SECTOR_SIZE * overshoot;
		SoundManager.PlaySound(SoundManager.GameSound.WARP_OUT, Player.PlayerPosition, 0.5f);
	}

	public Vector3 adjustedMapDest;

	void Update()
	{
		var delta = adjustedMapDest - GameWorld.PlayerCoordinates.MapCoordinates;
		// The last argument of 0 keeps the vector's length; the turn is capped at 1 radian per
		// second.
		var dir = Vector3.RotateTowards(Player.PlayerShip.transform.forward, delta, Time.deltaTime, 0);
		Player.PlayerShip.transform.rotation = Quaternion.LookRotation(dir);
		// Converts the map-space gap into the same units as overshoot and topSpeed.
		var distance = delta.magnitude * SuperCoordinates.SECTOR_SIZE;
		switch (state)
		{
		case WarpState.WARP_OUT:
			// Scale moves at 4 units per second, and the phase ends once it is within 0.01 of
			// shipScale.
			Player.PlayerShip.transform.localScale = Vector3.MoveTowards(Player.PlayerShip.transform.localScale, shipScale, Time.deltaTime * 4);
			var dif = Player.PlayerShip.transform.localScale - shipScale;
			if (dif.magnitude < 0.01f)
			{
				state = WarpState.MOVE;
				MapManager.IsMapMode = true;
				// The camera elevation scales with the remaining distance, e.g. 1000 units away
				// gives elevation 10000.
				Player.Instance.cameraController.SetMapElevation(distance * 10);
			}
			flashInstance.transform.position = Player.PlayerPosition;
			break;

		case WarpState.MOVE:
			Player.PlayerShip.Engines.TurnImpulse = 0;
			// Speed is half of distance plus overshoot, capped at topSpeed. Example: at 1000 units
			// this gives 540, capped to 300; at 200 units it gives 140.
			Player.PlayerShip.Rigid.velocity = Vector3.ClampMagnitude(delta.normalized * ((distance + overshoot) / 2f), topSpeed);
			// Since the target sits overshoot past the destination, this fires at about the
			// destination itself.
			if (distance <= overshoot)
			{
				state = WarpState.WARP_IN;
				flashInstance = Instantiate(warpFlashPrefab);
				flashInstance.transform.position = Player.PlayerPosition;
				SoundManager.PlaySound(SoundManager.GameSound.WARP_IN, Player.PlayerPosition, 0.5f);
				MarkTraversed();
				GameEventManager.WarpComplete(origin, destination);
			}
			else if (distance < 500)
			{
				MapManager.IsMapMode = false;
			}
			break;

		case WarpState.WARP_IN:
			Player.PlayerShip.Rigid.velocity = Vector3.ClampMagnitude(delta.normalized * ((distance + overshoot) / 2f), topSpeed);
			Player.PlayerShip.transform.localScale = Vector3.MoveTowards(Player.PlayerShip.transform.localScale, Vector3.one, Time.deltaTime * 4);
			if (flashInstance != null)
			{
				flashInstance.transform.position = Player.PlayerPosition;
			}
			// Vector3.one has a magnitude of about 1.73, so the scale test passes before the ship
			// reaches full size.
			if (Player.PlayerShip.transform.localScale.magnitude > 0.95f && distance < 1)
			{
				EndTransition();
			}
			break;
		}
	}

	void EndTransition()
	{
		// Restores the scale captured in Start, which overrides whatever WARP_IN reached.
		Player.PlayerShip.transform.localScale = normalScale;
		GameManager.ClearTransition();
		GameManager.QuickSave();
		Destroy(gameObject);
	}

	void MarkTraversed()
	{
		// Find the closest nexus and mark it as traversed
		var nearby = Physics.OverlapSphere(Player.PlayerPosition, 250);
		// Only colliders within 250 units are checked, and each is measured by the nexus's
		// Position, not the collider's.
		var closest = float.MaxValue;
		WarpNexus nexus = null;
		foreach (var c in nearby)
		{
			var wn = c.GetComponent<WarpNexus>();
			if (wn != null)
			{
				var dist = Vector3.Distance(Player.PlayerPosition, wn.Position);
				if (dist < closest)
				{
					closest = dist;
					nexus = wn;
				}
			}
		}
		if (nexus != null)
		{
			// An already traversed nexus is left unchanged.
			if (!nexus.traversed)
			{
				nexus.traversed = true;
				nexus.showLine = true;
			}
		}
	}
}
