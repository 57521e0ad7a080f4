/*
 * Spawns pooled missiles from this module and rates its threat by fabrication speed. Fire points a
 * missile along the module's rotation from the module's position flattened to y=0, sets its
 * optional target and the ship's team, and plays the launch sound.
 */
using UnityEngine;

public class MissileModule : StatModule
{
	public GameObject missilePrefab;

	public float fabricationTime = 10.0f;

	public override float ThreatLevel
	{
		get
		{
			// Missiles made per second times ship missile damage, doubled: fabricationTime 10 with
			// damage 20 gives 0.1 × 20 × 2 = 4.
			float dps = (1 / fabricationTime) * ship.Missiles.Damage * 2;
			return dps;
		}
	}

	public Missile Fire(Health target = null)
	{
		GameObject missileObj = PoolingManager.GetInstance(missilePrefab);
		Missile missile = missileObj.GetComponent<Missile>();
		missile.Target = target;

		missile.transform.rotation = transform.rotation;
		missile.transform.position = new Vector3(transform.position.x, 0, transform.position.z);

		//Offset forward a bit to prevent a collision with own ship
		missile.transform.position += missile.transform.forward * 0.5f;
		missile.Owner.teamId = ship.Owner.teamId;

		SoundManager.PlaySound(SoundManager.GameSound.MISSILE_LAUNCH, transform.position, 0.5f);

		return missile;
	}
}
