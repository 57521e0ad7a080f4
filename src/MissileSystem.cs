/*
 * Fires missiles from the ship's stock and builds new ones from reactor energy. The fire rate is
 * 1.25 shots per second per module. Update builds a fire charge up to one shot's interval, and
 * Fire spends it, cycling through modules and taking one missile from stock. Fabrication adds
 * progress each frame from module rate times efficacy, while the stock is below the max stat and
 * the reactor is at least a quarter full.
 */
using UnityEngine;

public class MissileSystem : ShipSystem<MissileModule> {

    public float FireRate {
        get {
            return ModuleCount * 1.25f;
        }
    }
    public float Damage {
        get {
            return Ship.Stats.GetStatValue(Stat.MISSILES_DAMAGE);
        }
    }
    public float Range {
        get {
            return Ship.Stats.GetStatValue(Stat.MISSILES_RANGE);
        }
    }
    public int MaxMissiles {
        get {
            return Ship.Stats.GetStatValue(Stat.MISSILES_MAX);
        }
    }
    public float FabricationEnergy {
        get {
            return 20f;
        }
    }
    public bool IsReadyToFire {
        get {
            if (FireRate == 0) {
                return false;
            } else if (Ship.Commodities.Missiles < 1) {
                return false;
            } else {
                // For example, 2 modules give 2.5 shots a second, so the charge must pass 0.4
                // seconds.
                return fireCharge > 1 / FireRate;
            }
        }
    }

    private float fireCharge = 0;
    private int fireIndex = 0;

    private float fabricationCharge = 0f;

    void Update() {
        FabricateMissiles();

        if (FireRate == 0) {
            return;
        }

        // The charge stops growing once it reaches one interval, so idle time cannot bank a burst
        // of shots.
        if (fireCharge < 1 / FireRate) {
            fireCharge += Time.deltaTime;
        }
    }

    public Missile Fire(Health target) {
        if (IsReadyToFire) {

            if (fireIndex >= modules.Count) {
                fireIndex = 0;
            }

            MissileModule module = modules[fireIndex];

            Missile missile = module.Fire(target);
            fireIndex++;
            fireCharge -= 1 / FireRate;

            missile.range = Range;
            missile.damage = Damage;
            Ship.Commodities.Missiles--;

            return missile;

        } else {
            return null;
        }
    }

    void FabricateMissiles() {
        if (Ship.Commodities.Missiles >= Ship.Stats.GetStatValue(Stat.MISSILES_MAX)) {
            return;
        }

        if (Ship.Reactor.EnergyPercent < 0.25) {
            return;
        }

        float fabrication = 0;
        foreach (MissileModule module in modules) {
            // Each module adds one missile per fabricationTime seconds at full efficacy; e.g. 4
            // seconds at efficacy 0.5 gives 0.125 missiles a second.
            fabrication += (1f / module.fabricationTime) * module.Efficacy;
        }
        float compoundedFabrication = fabrication * Time.deltaTime;

        // A whole missile costs 20 energy, drawn in step with progress.
        float consumed = FabricationEnergy * compoundedFabrication;

        if (Ship.Reactor.Energy < consumed) {
            return;
        }

        Ship.Reactor.DrawEnergy(consumed);
        fabricationCharge += compoundedFabrication;

        // At most one missile finishes per frame; leftover progress carries over.
        if (fabricationCharge > 1) {
            Ship.Commodities.Missiles++;
            fabricationCharge--;
        }
    }
}
