/*
 * Fires the team's turret projectile at a target with range-based scatter and animates a fading
 * muzzle flash. Fire places the projectile at the module on the y=0 plane and aims it at a
 * randomly offset point. It launches the projectile at the muzzle speed plus the ship's velocity
 * at the turret, then lights the flash. Update fades the flash alpha back down after each shot.
 */
using UnityEngine;

public class TurretModule : ShipModule {
    public float fireRate = 1;
    public Renderer muzzleFlash;
    public float flashDuration = 0.1f;
    public GameSound fireSound;

    public float coolingBoost;

    public override float Efficacy {
        get {
            // Cooling adds on top of health, e.g. coolingBoost 0.5 turns efficacy 0.8 into 1.2.
            return base.Efficacy * (1 + coolingBoost);
        }
    }

    public override float ThreatLevel {
        get {
            // Shots per second times the ship's turret damage.
            float dps = fireRate * ship.Turrets.Damage;
            return dps;
        }
    }

    public override string StatsDescription {
        get {
            string result = base.StatsDescription;
            result += "\nFire Rate: " + fireRate;
            return result;
        }
    }

    protected void Update() {
        if (muzzleFlash != null) {
            Color c = muzzleFlash.material.GetColor("_TintColor");
            // Alpha falls by 0.1 per frame, so a full flash fades out in ten frames.
            c.a = Mathf.MoveTowards(c.a, 0, 0.1f);
            muzzleFlash.material.SetColor("_TintColor", c);
        }
    }

    public Projectile Fire(Vector3 targetPos) {
        Projectile bullet = ship.Owner.Team.TurretProjectile;
        bullet.transform.position = new Vector3(transform.position.x, 0, transform.position.z);

        //Calculate distance and use the precision stat of the owner to add randomness
        float distance = Vector3.Distance(targetPos, transform.position);
        float precision = ship.Stats.GetStatValue(Stat.PLASMA_ACCURACY);
        // The scatter radius grows with distance and shrinks with accuracy: distance 20 and
        // precision 9 give an error of up to 2 units.
        Vector2 error = Random.insideUnitCircle * distance / (precision + 1);

        //Create the true target position by applying the error.
        Vector3 trueTarget = new Vector3(targetPos.x + error.x, 0, targetPos.z + error.y);

        bullet.transform.LookAt(trueTarget);

        //Offset forward a bit to prevent a collision with own ship
        bullet.transform.position += bullet.transform.forward * 0.85f;
        // Adding the hull's point velocity makes shots carry the ship's motion, including its
        // rotation.
        bullet.Rigidbody.velocity = bullet.transform.forward * ship.Turrets.ProjectileSpeed + ship.Rigid.GetPointVelocity(transform.position);
        bullet.Owner.teamId = ship.Owner.teamId;

        if (muzzleFlash != null) {
            muzzleFlash.material.SetColor("_TintColor", Color.white);
            muzzleFlash.transform.rotation = bullet.transform.rotation;
        }

        SoundManager.PlaySound(SoundManager.GameSound.TURRET_FIRE, transform.position, 1.0f);
        return bullet;
    }
}
