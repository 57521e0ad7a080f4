/*
 * Asset describing a group of ships of one team. ThreatLevel lazily sums the ships' threat values,
 * and SpawnEncounter instantiates each ship around a location and hands it to a pooled spawn
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ship encounter description
/// </summary>
[CreateAssetMenu(fileName = "Encounter", menuName = "Procedural/Encounter")]
public class Encounter : ScriptableObject
{
    public TeamId teamId;

    public List<Ship> ships;

    /// <summary>
    /// Cached sum of ship threat, where zero means not computed yet.
    /// </summary>
    private float _threatLevel = 0;
    public float ThreatLevel
    {
        get
        {
            if(_threatLevel == 0)
            {
                foreach(Ship ship in ships)
                {
                    _threatLevel += ship.threatLevel;
                }
            }
            return _threatLevel;
        }
    }

    private const float SPAWN_SPREAD = 50;

    public virtual void SpawnEncounter(GameSector sector, PersistentObject location)
    {
        Vector3 position = location.Position;

        foreach(Ship ship in ships)
        {
            PersistentObject spawned = GameWorld.SpawnPersistent(ship.prefabName, sector);

            // Each ship lands at a random offset within SPAWN_SPREAD units of the location on the
            // XZ plane, drawn from UnityEngine.Random rather than a seeded generator.
            Vector2 spread = UnityEngine.Random.insideUnitCircle * SPAWN_SPREAD;

            spawned.transform.position = new Vector3(position.x + spread.x, 0, position.z + spread.y);

            ShipAI ai = spawned.GetComponent<ShipAI>();

            if (ai != null)
            {
                ai.HomeBase = location;
            }

            // One pooled Ship Spawn instance is taken per ship and given the spawned object cast
            // to Ship.
            ShipSpawn spawn = PoolingManager.GetInstance("Ship Spawn").GetComponent<ShipSpawn>();

            spawn.Ship = spawned as Ship;
        }
    }
}
