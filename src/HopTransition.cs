/*
 * Drives a ship hop that charges, then launches the ship forward. Start records the ship's
 * starting SuperCoordinates, disables its colliders and starts the charge effect. Update then runs
 * the handler for the current state each frame and keeps this object at the ship's position. The
 * write-only State property switches states. HOPPING and FIZZLED both finish through
 * EndTransition, which re-enables colliders, clears the transition and destroys this object.
 */
using UnityEngine;

public class HopTransition : GameTransition
{
	public enum HopState
	{
		CHARGING,
		FIZZLED,
		HOPPING,
		HOPPED,
	}

	/// <summary>
	/// Controls are blocked only while the ship is moving; they stay free during charging and
	/// fizzling.
	/// </summary>
	public override bool BlocksControls
	{
		get {
			if (state == HopState.HOPPING)
			{
				return true;
			}
			return false;
		}
	}

	HopState state = HopState.CHARGING;

	public AudioSource chargeSound;
	public AudioSource startHopSound;
	public ParticleSystem chargeEffect;

	/// <summary>
	/// Must be assigned before Start runs, or the component disables itself.
	/// </summary>
	[System.NonSerialized] public Ship ship;

	public float speed = 200;
	[System.NonSerialized] public float distance = 0;

	float stateTimer = 0;

	SuperCoordinates start;

	public HopState State
	{
		set {
			// Setting the same state again does nothing, so stateTimer is not reset.
			if (value != state)
			{
				stateTimer = 0;
				if (value != HopState.CHARGING)
				{
					// Any state other than CHARGING stops the charge particles.
					chargeEffect.Stop();
				}
				if (value == HopState.HOPPING)
				{
					startHopSound.Play();
				}
				state = value;
			}
		}
	}

	void Start()
	{
		// Disabling the component stops Update, which would otherwise dereference the missing ship
		// each frame.
		if (ship == null)
		{
			this.enabled = false;
			return;
		}
		start = new SuperCoordinates(ship.SuperCoordinates);
		ship.CollidersEnabled = false;
		chargeEffect.Clear();
		chargeEffect.Play();
	}

	void Update()
	{
		stateTimer += Time.deltaTime;
		switch (state)
		{
		case HopState.CHARGING:
			UpdateCharging();
			break;
		case HopState.FIZZLED:
			UpdateFizzled();
			break;
		case HopState.HOPPING:
			UpdateHopping();
			break;
		case HopState.HOPPED:
			UpdateHopped();
			break;
		}
		transform.position = ship.transform.position;
	}

	void UpdateCharging()
	{
		// Volume rises at 1.5 per second, so from 0 it reaches full volume in about 0.67 s. Pitch
		// climbs 1 per second toward 5.
		chargeSound.volume = Mathf.MoveTowards(chargeSound.volume, 1, Time.deltaTime * 1.5f);
		chargeSound.pitch = Mathf.MoveTowards(chargeSound.pitch, 5, Time.deltaTime);
	}

	void UpdateFizzled()
	{
		chargeSound.volume = Mathf.MoveTowards(chargeSound.volume, 0, Time.deltaTime * 5);
		chargeSound.pitch = Mathf.MoveTowards(chargeSound.pitch, 1, Time.deltaTime * 5);
		// stateTimer was reset to 0 on entering FIZZLED, so the fade lasts just over one second.
		if (stateTimer > 1)
		{
			EndTransition();
		}
	}

	void UpdateHopping()
	{
		chargeSound.volume = Mathf.MoveTowards(chargeSound.volume, 0, Time.deltaTime * 5);
		var velocityDirection = ship.transform.forward.normalized;

		ship.Rigid.velocity = velocityDirection * speed;

		var travelled = SuperCoordinates.Distance(ship.SuperCoordinates, start);
		// Distance is measured from the coordinates captured in Start, not from the previous
		// frame.
		if (travelled >= distance)
		{
			// On arrival the ship keeps its heading but drops from speed to 10.
			ship.Rigid.velocity = velocityDirection * 10;
			EndTransition();
		}
	}

	void UpdateHopped()
	{
	}

	void EndTransition()
	{
		ship.CollidersEnabled = true;
		GameManager.ClearTransition();
		Destroy(gameObject);
	}
}
