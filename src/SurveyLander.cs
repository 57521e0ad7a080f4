/*
 * Flies a lander from a ship down to a planet and back. Launch sets the ship and planet and
 * computes a far point. Update then moves through the LanderState steps, turning at turnRate
 * degrees per second and flying forward at speed. LANDING_OUT heads for the far point and
 * LANDING_IN for the site below the planet, where landed is invoked. Return starts again from the
 * lander's position with a new far point, and RETURNING_IN chases the ship until the lander
 * removes itself.
 */
using UnityEngine;
using System;

public class SurveyLander : MonoBehaviour
{

	public Action landed;
	Ship ship;
	Planet planet;

	public enum LanderState
	{
		LANDING_OUT,
		LANDING_IN,
		LANDED,
		RETURNING_OUT,
		RETURNING_IN,
		RETURNED
	}

	public float turnRate = 20.0f;
	public float speed = 85.0f;

	Vector3 LandingSite
	{
		get {
			var site = planet.visual.position;
			// The site is half the planet's Scale below its visual on y.
			site.y -= planet.Scale / 2f;
			return site;
		}
	}

	Vector3 farPoint;
	float timer;

	public LanderState state = LanderState.LANDING_OUT;

	void Update()
	{
		float dist = 0f;
		switch (state)
		{
			case LanderState.LANDING_OUT:
				var farDir = (farPoint - transform.position);
				var nextDir = Vector3.RotateTowards(transform.forward, farDir, Time.deltaTime * turnRate * Mathf.Deg2Rad, 0f);
				transform.rotation = Quaternion.LookRotation(nextDir);
				transform.position += transform.forward * speed * Time.deltaTime;
				dist = Vector3.Distance(transform.position, farPoint);
				if (dist < 10f)
				{
					state = LanderState.LANDING_IN;
				}
				break;

			case LanderState.LANDING_IN:

				var landDir = LandingSite - transform.position;
				nextDir = Vector3.RotateTowards(transform.forward, landDir, Time.deltaTime * turnRate * Mathf.Deg2Rad, 0f);
				transform.rotation = Quaternion.LookRotation(nextDir);
				transform.position += transform.forward * speed * Time.deltaTime;
				dist = Vector3.Distance(transform.position, LandingSite);
				if (dist < 15f)
				{
					state = LanderState.LANDED;
					// landed must be assigned before the lander reaches this point.
					landed.Invoke();
				}
				break;

			case LanderState.LANDED:
				transform.position = LandingSite;
				break;

			case LanderState.RETURNING_OUT:
				farDir = (farPoint - transform.position);
				nextDir = Vector3.RotateTowards(transform.forward, farDir, Time.deltaTime * turnRate * Mathf.Deg2Rad, 0f);
				transform.rotation = Quaternion.LookRotation(nextDir);
				transform.position += transform.forward * speed * Time.deltaTime;
				dist = Vector3.Distance(transform.position, farPoint);
				if (dist < 10f)
				{
					state = LanderState.RETURNING_IN;
				}
				break;

			case LanderState.RETURNING_IN:

				var shipDir = ship.Position - transform.position;
				transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, shipDir, Time.deltaTime * turnRate * Mathf.Deg2Rad, 0f));
				transform.position += transform.forward * speed * Time.deltaTime;
				dist = Vector3.Distance(transform.position, ship.Position);
				// Speed grows by 0.5% per frame, up to 500.
				speed *= 1.005f;
				if (speed > 500f)
				{
					speed = 500f;
				}
				if (dist < 5f)
				{
					// SmoothRemove destroys the lander when it finishes; until then, RETURNED
					// keeps it on the ship.
					SmoothRemove removeSelf = gameObject.AddComponent<SmoothRemove>();
					removeSelf.OnRemoveComplete = RemoveComplete;
					state = LanderState.RETURNED;
				}
				break;

			case LanderState.RETURNED:
				transform.position = ship.Position;
				break;
		}
		UpdateScale();
	}

	public void Launch(Ship ship, Planet planet)
	{
		this.ship = ship;
		this.planet = planet;
		this.transform.position = ship.transform.position;
		this.transform.rotation = ship.transform.rotation;
		SetFarPoint();
	}

	public void Return()
	{
		state = LanderState.RETURNING_OUT;
		SetFarPoint();
	}

	private void UpdateScale()
	{
		// Below y 0 the lander shrinks: at y -50 the scale is 0.525, and it reaches 0.05 at -100.
		// At or above 0 it stays at 1.
		var scaleFactor = Mathf.Clamp(-transform.position.y, 0f, 100f);
		var scale = Mathf.Lerp(1f, 0.05f, scaleFactor / 100f);
		transform.localScale = new Vector3(scale, scale, scale);
	}

	private void SetFarPoint()
	{
		var dist = 999f;
		farPoint = transform.position;
		farPoint.y = planet.visual.position.y;
		var outerDist = Vector3.Distance(transform.position, planet.visual.position);
		// Steps 10 units along forward while the lander is still getting closer to the planet or
		// is within 0.75 of its Scale. The far point therefore lies past the closest approach and
		// outside that radius. A start that is 999 or more away and already outside the radius
		// takes no step.
		while (outerDist < dist || outerDist < planet.Scale * 0.75f)
		{
			dist = outerDist;
			farPoint += transform.forward * 10;
			outerDist = Vector3.Distance(farPoint, planet.visual.position);
		}
		farPoint.y = planet.visual.position.y;
	}

	private void RemoveComplete()
	{
		Destroy(gameObject);
	}

}
