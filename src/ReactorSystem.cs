/*
 * Holds the ship's energy store. Update adds production each second and caps it at the reserves
 * stat, and other systems spend energy through DrawEnergy.
 */
using UnityEngine;

public class ReactorSystem : ShipSystem<ReactorModule> {

    public float _energy;

    public float Energy {
        get {
            return _energy;
        }
        set {
            _energy = value;
            if (_energy > MaxEnergy) {
                _energy = MaxEnergy;
            }
        }
    }
    public float EnergyProduction {
        get {
            // The stat is in hundredths, e.g. 250 gives 2.5 energy per second.
            return Ship.Stats.GetStatValue(Stat.ENERGY_PRODUCTION_100) * 0.01f;
        }
    }
    public float MaxEnergy {
        get {
            return Ship.Stats.GetStatValue(Stat.ENERGY_RESERVES);
        }
    }
    public float EnergyPercent {
        get {
            return _energy / Ship.Stats.GetStatValue(Stat.ENERGY_RESERVES);
        }
    }

    void Update() {
        _energy += EnergyProduction * Time.deltaTime;
        if (_energy > MaxEnergy) {
            _energy = MaxEnergy;
        }
    }

    public void DrawEnergy(float amount) {
        // The callers shown check or cap against Energy before drawing; going below zero is only
        // logged.
        _energy -= amount;

        if (_energy < 0) {
            Debug.LogError("Energy overdraw");
        }
    }
}
