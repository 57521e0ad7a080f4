/*
 * Runs the ship's plasma turrets. Each frame it sums module fire rate times efficacy and builds a
 * fire charge toward one shot's interval. While Firing is set, it fires every shot the charge and
 * reactor energy allow, cycling through the modules. Shots take damage and range from ship stats
 * and draw energy per shot, 10% less with the plasma efficiency tech. Refreshing the modules
 * resets the charge and sets each turret's cooling boost from its free hex sides.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TurretSystem : ShipSystem<TurretModule> {

    private bool _firing;
    private Vector3 _fireTarget;

    public bool Firing {
        get {
            return _firing;
        }
        set {
            _firing = value;
        }
    }
    public Vector3 FireTarget {
        get {
            return _fireTarget;
        }
        set {
            _fireTarget = value;
        }
    }
    public float FireRate {
        get {
            return fireRate;
        }
    }
    public float EnergyPerShot {
        get {
            // The stat is in hundredths, e.g. 150 gives 1.5 energy per shot.
            return Ship.Stats.GetStatValue(Stat.PLASMA_ENERGY_100) / 100f;
        }
    }
    public float Damage {
        get {
            return Ship.Stats.GetStatValue(Stat.PLASMA_DAMAGE);
        }
    }
    public float Range {
        get {
            return Ship.Stats.GetStatValue(Stat.PLASMA_RANGE);
        }
    }
    public float ProjectileSpeed {
        get {
            return Ship.Stats.GetStatValue(Stat.PLASMA_SPEED);
        }
    }
    public bool IsReadyToFire {
        get {
            if (FireRate == 0) {
                return false;
            } else if (Ship.Reactor.Energy < EnergyPerShot) {
                return false;
            } else {
                // For example, a total rate of 4 shots a second needs a charge above 0.25 seconds.
                return fireCharge > 1 / FireRate;
            }
        }
    }
    public float PredictedDPS {
        get {
            float shotsPerSecond = 0f;
            foreach (TurretModule module in modules) {
                shotsPerSecond += module.fireRate * module.Efficacy;
            }

            return shotsPerSecond * Damage;
        }
    }

    private float fireCharge = 0;
    private int fireIndex = 0;
    private float fireRate = 0;

    void Update() {
        fireRate = 0f;
        foreach (TurretModule module in modules) {
            fireRate += module.fireRate * module.Efficacy;
        }

        // With no working turret, the charge is left alone and nothing fires.
        if (fireRate <= 0) {
            return;
        }

        if (fireCharge < 1 / fireRate) {
            fireCharge += Time.deltaTime;
        }

        if (Firing) {
            // More than one shot can leave in a frame if a long frame pushed the charge past two
            // intervals.
            while (IsReadyToFire) {
                Fire();
            }
        }
    }

    public override void RefreshModules(ICollection<ShipModule> moduleValues) {
        base.RefreshModules(moduleValues);
        // Resetting the charge makes a rebuilt ship wait a full interval before its first shot.
        fireCharge = 0f;
        foreach (TurretModule module in modules) {
            int availableSides = 6;
            // A hex cell has 6 sides, and each free side adds 0.07 cooling. For example, 2
            // neighbors give 0.28.
            availableSides -= Shipbuilder.GetNeighbors(Ship, module.coordinates).Count;
            module.coolingBoost = availableSides * 0.07f;
        }
    }

    /// <summary>
    /// This one-shot form sets the target only when a shot is ready.
    /// </summary>
    public void Fire(Vector3 targetPos) {
        if (IsReadyToFire) {
            FireTarget = targetPos;
            Fire();
        }
    }

    void Fire() {

        if (fireIndex >= modules.Count) {
            fireIndex = 0;
        }

        TurretModule module = modules[fireIndex];
        fireIndex++;

        Projectile projectile = module.Fire(FireTarget);
        projectile.damage = Damage;
        projectile.Range = Range;
        // FireRate here is the value from the last Update, which is above 0 whenever IsReadyToFire
        // has passed.
        fireCharge -= 1 / FireRate;

        if (Ship.Owner.Team.HasTech("PLASMA_EFFICIENCY")) {
            Ship.Reactor.DrawEnergy(EnergyPerShot * .9f);
        } else {
            Ship.Reactor.DrawEnergy(EnergyPerShot);
        }
    }
}
