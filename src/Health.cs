using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Indicates an object can be damaged, destroyed, etc
/// </summary>
[RequireComponent(typeof(Owner))]
public class Health : MonoBehaviour, IPoolableComponent {

    public float current;
    public float maxHealth;
    public int armorRating;

    /// <summary>
    /// Called by Health if HP drops to zero or below.
    /// </summary>
    public event System.Action<Health> OnKilled;

    public float HealthPercent {
        get {
            // A max below 1 is treated as no health and gives 0 so there is no division by zero.
            if (maxHealth < 1) 
                return 0f;
            if (current > maxHealth) {
                Debug.LogError("Current greater than max");
                // Clamps current back to max as a side effect of reading the percentage.
                current = maxHealth;
                return 1f;
            }
            return current / maxHealth;
        }
    }

    public bool IsAlive {
        get {
            // Unity's overloaded == makes this true for a destroyed component, so a destroyed
            // object reads as dead.
            if (this == null || gameObject == null)
                return false;
            if (!gameObject.activeSelf)
                return false;
            return current > 0;
        }
        // Any assigned value zeroes health; it does not call Die.
        set {
            current = 0;
        }
    }

    // cached for efficiency
    private Rigidbody _rigid;
    public Rigidbody Rigidbody {
        get {
            if (_rigid == null) {
                _rigid = GetComponentInParent<Rigidbody>();
            } 
            return _rigid;
        }
    }

    // cached for efficiency
    private Owner _owner;
    public Owner Owner {
        get {
            if (_owner == null) {
                _owner = GetComponentInParent<Owner>();
            }
            return _owner;
        }
    }

    // cached for efficiency
    private Visible _visible;
    public Visible Visible {
        get {
            if (_visible == null) {
                _visible = GetComponentInParent<Visible>();
            }
            return _visible;
        }
    }

    public void Kill() {
        current = 0;
        Die();
    }

    /// <summary>
    /// Take damage, calculated from given base and armor rating
    /// </summary>
    public float TakeDamage(float amount, Team attacker = null) {
        float netDamage = amount;
        // Armor reduces the incoming hit before it is clamped to the remaining health.
        float armorProtection = ArmorProtection(amount, armorRating);
        netDamage -= armorProtection;
        // Damage dealt never exceeds remaining health; the return value is the input minus that
        // health, i.e. the overflow left after a kill.
        if (netDamage > current) {
            netDamage = current;
            amount -= current;
        }
        current -= netDamage;
        // A hit on what is already dead takes nothing and does not kill it again.
        if (current <= 0 && netDamage > 0) {
            Die();
        }
        // Hits under 1 point after armor are not reported as team incidents.
        if (attacker != null && netDamage >= 1.0f) {
            if (Owner != null) {
                TeamManager.DamageIncident(Owner.teamId, attacker.teamId, netDamage);
                GameEventManager.DamageDealt(
                    attacker.teamId,
                    Owner.teamId,
                    netDamage);
            }
        }
        return amount;
    }

    public void Repair(float amount) {
        current += amount;
        if (current > maxHealth) {
            current = maxHealth;
        }
    }

    /// <summary>
    /// Default death functionality
    /// </summary>
    public virtual void Die() {
        if (OnKilled != null) OnKilled(this);
    }

    public void Recommission() {
        current = maxHealth;
    }

    /// <summary>
    /// Calculates a damage amount based on armor rating and base value
    /// </summary>
    private float ArmorProtection(float damage, int armorRating) {
        if (armorRating < 1) {
            return 0f;
        }
        // minimum damage taken significantly reduced
        float armorFactor = Mathf.Sqrt(armorRating) * 0.1f;
        float reduction = armorFactor * damage;
        if (reduction > damage) {
            reduction = damage;
        }
        // damage is also reduced according to 0.95 rule
        float largeReduction = 1 - Mathf.Pow(0.95f, armorFactor);
        float largeProtection = largeReduction * damage;
        // we take weighted average of these two numbers to get final protection
        float finalSum = reduction + reduction + largeProtection;
        float finalProt = finalSum / 3;
        if (finalProt > damage * 0.99f) finalProt = damage * 0.99f;
        return finalProt;
    }
}
