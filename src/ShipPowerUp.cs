/*
 * Temporary stat bonus attached to a ship, reporting amount for its single stat until it is done.
 * A timer runs each frame. Past duration it marks itself done, leaves the ship's stats, and starts
 * a smooth removal that destroys the object. AddToShip registers the modifier and parents the
 * object at the ship's origin.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipPowerUp : MonoBehaviour, IStatModifier
{

    public Stat stat;
    public int amount;
    public float duration;

    float timer;
    List<Stat> modifiers;

    Ship ship;

    /// <summary>
    /// Once set, GetModifier returns zero even before the ship's stats drop this modifier.
    /// </summary>
    bool done = false;

    public int GetModifier(Stat stat)
    {
        if (stat == this.stat && !done)
        {
            return amount;
        }
        return 0;
    }

    /// <summary>
    /// Position-based queries never receive a bonus.
    /// </summary>
    public int GetModifier(Stat stat, Vector3 coordinates) {
        return 0;
    }

    public List<Stat> GetModifies()
    {
        if (modifiers == null)
        {
            modifiers = new List<Stat>();
            modifiers.Add(stat);
        }
        return modifiers;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > duration && !done)
        {
            gameObject.AddComponent<SmoothRemove>().OnRemoveComplete = OnRemoveComplete;
            done = true;
            if (ship != null)
            {
                ship.Stats.RemoveStatModifier(this);
            }
        }
    }

    void OnRemoveComplete() {
        Destroy(gameObject);
    }

    public void AddToShip(Ship ship)
    {
        this.ship = ship;
        ship.Stats.AddStatModifier(this);
        transform.parent = ship.transform;
        transform.localPosition = Vector3.zero;
    }

}
