/*
 * Holds the ship's stabilizer modules using only the shared module list.
 */
using UnityEngine;

public class StabilizerSystem : ShipSystem<StabilizerModule> {
}
