/*
 * Base for ship systems that each track one module type. RefreshModules rebuilds the typed list
 * from the ship's full module set, and the Ship component is fetched from the same object the
 * first time it is needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ShipSystem<T> : MonoBehaviour where T : ShipModule {

    public Ship Ship {
        get {
            if (_ship == null) {
                _ship = GetComponent<Ship>();
            }

            return _ship;
        }
    }
    public bool HasModules {
        get {
            return modules.Count > 0;
        }
    }
    public int ModuleCount {
        get {
            return modules.Count;
        }
    }

    private Ship _ship;
    protected List<T> modules = new List<T>();

    public virtual void RefreshModules(ICollection<ShipModule> moduleValues) {
        modules.Clear();
        foreach (ShipModule module in moduleValues) {
            if (module is T) {
                modules.Add((T)module);
            }
        }
    }
}
