/*
 * Base component for parts mounted on a ship's hex grid, holding placement, cost and mass plus the
 * owning ship. It caches its Health, Collider and Dropper on first use. It derives Efficacy from
 * health, which subclasses use to scale stats, launches and fire. It offers virtual ThreatLevel
 * and StatsDescription that subclasses extend. It saves and restores grid position, rotation and
 * health through ModuleData.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class ShipModule : MonoBehaviour, ISaveable<ModuleData> {
    public string moduleName;
    [TextArea(3, 6)]
    public string description;
    public string prefabId;
    public float mass = 1;
    public List<CommodityQuantity> buildCost;
    public Technology techPrerequisite;

    public HexCoordinates coordinates;
    [System.NonSerialized]
    public bool removed;
    [ReadOnly]
    public Ship ship;

    private Health _health;
    public Health Health {
        get {
            // Looked up on first access and cached. The lookup is retried while the component is
            // still missing.
            if (_health == null) {
                _health = GetComponent<Health>();
            }
            return _health;
        }
    }

    private Collider _collider;
    public Collider Collider {
        get {
            if (_collider == null) {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    private Dropper _dropper;
    public Dropper Dropper {
        get {
            if (_dropper == null) {
                _dropper = GetComponent<Dropper>();
            }

            // Adds a Dropper when none exists, so this getter does not return null.
            if (_dropper == null) {
                _dropper = gameObject.AddComponent<Dropper>();
            }
            return _dropper;
        }
    }

    public virtual float Efficacy {
        get {
            float efficacy;
            // The player's modules degrade gently: health 0.36 gives √0.36 = 0.6, and health 0.04
            // gives 0.2, which is raised to the 0.25 floor. Other ships' modules scale linearly
            // with health.
            if (ship == Player.PlayerShip) {
                efficacy = Mathf.Max(Mathf.Sqrt(Health.HealthPercent), 0.25f);
            }
            else {
                return Health.HealthPercent;
            }

            return efficacy;
        }
    }

    public int Rotation {
        get {
            // Truncates the local yaw to whole degrees, e.g. 89.9 becomes 89.
            return (int)transform.localEulerAngles.y;
        }
        set {
            Vector3 euler = transform.localEulerAngles;
            euler.y = value;
            transform.localEulerAngles = euler;
        }
    }

    public bool IsAlive {
        get {
            // A module without a Health component counts as dead.
            if (Health != null) {
                return (Health.current > 0);
            }
            return false;
        }
    }

    public virtual float ThreatLevel {
        get {
            // Default threat for modules that do not override it.
            float dps = 0.5f;
            return dps;
        }
    }

    public virtual string StatsDescription {
        get {
            string result = "";
            // Mass is shown ×100 and truncated, so 1.25 displays as 125.
            result += "Mass: " + (int)(mass * 100) + "\n";
            result += "Health: " + Health.maxHealth;
            return result;
        }
    }


    void Start()
    {
        // Falls back to the nearest Ship up the hierarchy when none was assigned.
        if (ship == null) {
            ship = GetComponentInParent<Ship>();
        }
    }

    public ModuleData GetSaveData()
    {
        ModuleData data = new ModuleData();
        data.prefabName = gameObject.name;

        data.x = coordinates.axialX;
        data.y = coordinates.axialY;

        data.rotation = Rotation;
        data.health = Health.current;
        return data;
    }

    public void LoadFromData(ModuleData data)
    {
        Rotation = data.rotation;
        Health.current = data.health;
        coordinates = new HexCoordinates(data.x, data.y);

        // Loaded health above the current maxHealth is clamped down to it.
        if (Health.current > Health.maxHealth)
            Health.current = Health.maxHealth;
    }
}

[System.Serializable]
public class ModuleData {
    public string prefabName;
    public int x;
    public int y;
    public int rotation;
    public float health;
}
