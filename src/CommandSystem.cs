/*
 * Holds the ship's command modules using only the shared module list.
 */
using UnityEngine;

public class CommandSystem : ShipSystem<CommandModule> {
}
