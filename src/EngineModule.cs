/*
 * Drives engine exhaust visuals from the owning ship's engine state. Awake caches the particle
 * modules and the thrust particles' starting color. Each Update eases a smoothed impulse toward
 * the ship's effective impulse and shades the start color from black up to that cached color. The
 * optional turbo particles emit only while turbo is on and impulse exceeds 0.01.
 */
using UnityEngine;

public class EngineModule : ShipModule
{
	public float thrust = 50;

	public ParticleSystem thrustParticles;
	public ParticleSystem turboParticles;

	private float smoothedImpulse;
	private Color thrustColor;
	private Color currentColor;

	private ParticleSystem.MainModule thrustMain;
	private ParticleSystem.EmissionModule thrustEmission;
	private ParticleSystem.EmissionModule turboEmission;

	public override string StatsDescription {
		get {
			string result = base.StatsDescription;
			result += "\nThrust: " + thrust;
			return result;
		}
	}

	void Awake()
	{
		thrustParticles.Clear();
		thrustEmission = thrustParticles.emission;
		thrustColor = thrustParticles.main.startColor.color;
		thrustMain = thrustParticles.main;

		if (turboParticles != null)
		{
			turboParticles.Clear();
			turboEmission = turboParticles.emission;
		}
	}

	protected void Update()
	{
		if (ship == null)
			return;

		// The step is capped at 2 per second, so going from impulse 0 to 1 takes about half a
		// second instead of snapping.
		smoothedImpulse = Mathf.MoveTowards(smoothedImpulse, ship.Engines.EffectiveImpulse, Time.deltaTime * 2);
		Color c = Color.Lerp(Color.black, thrustColor, smoothedImpulse);

		thrustMain.startColor = new ParticleSystem.MinMaxGradient(c);

		if (turboParticles != null)
		{
			turboEmission.enabled = (ship.Engines.TurboOn && ship.Engines.EffectiveImpulse > 0.01f);
		}
	}
}
