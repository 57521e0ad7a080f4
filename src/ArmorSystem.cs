/*
 * Sets every ship module's armor rating to the ship's ARMOR stat, then collects the armor modules
 * and adds each one's own rating to its grid neighbors.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmorSystem : ShipSystem<ArmorModule> {

    public override void RefreshModules(ICollection<ShipModule> moduleValues)
    {
        modules.Clear();

        int armorRating = Ship.Stats.GetStatValue(Stat.ARMOR);

        foreach (ShipModule module in moduleValues) {
            module.Health.armorRating = armorRating;
            if (module is ArmorModule) {
                modules.Add((ArmorModule)module);
            }
        }

        // Must run after the reset loop; a module next to two armor modules gets both bonuses.
        foreach (ArmorModule module in modules) {
            foreach (ShipModule neighbor in Shipbuilder.GetNeighbors(Ship, module.coordinates)) {
                neighbor.Health.armorRating += module.armorRating;
            }
        }
    }
}
