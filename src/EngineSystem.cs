/*
 * Drives ship movement and hop jumps. Update charges the hopper and smooths turning toward the
 * target turn impulse. It also sums module thrust times efficacy into maxThrust, which FixedUpdate
 * applies as force, scaled by ThrustImpulse and limited by reactor energy. A hop runs in order:
 * StartHopper opens a transition and starts charging, then each frame charging draws energy and
 * recomputes the destination, then ExecuteHop sets the transition to hop or fizzle and resets the
 * charge.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class EngineSystem : ShipSystem<EngineModule> {

    public const float MAX_TURN = 220f;
    public const float E_PER_THRUST = 0.0006f;
    /// <summary>
    /// The charge starts negative, so the first 50 units of energy charged give no hop distance; at
    /// 55 per second that takes about 0.9 seconds.
    /// </summary>
    public const float HOPPER_START_CHARGE = -50f;
    public const float HOP_DIST_ENERGY = 5f;

    public AudioSource enginesSound;
    public AudioSource turboSound;

    /// <summary>
    /// These are readouts shown in the inspector; maxThrust is also what FixedUpdate scales into
    /// force.
    /// </summary>
    [ReadOnly, ShowInInspector] private float maxThrust;
    [ReadOnly, ShowInInspector] private float currentThrust;
    [ReadOnly, ShowInInspector] private float speed;

    public float ThrustImpulse {
        get {
            return _thrustImpulse;
        }
        set {
            _thrustImpulse = Mathf.Clamp(value, 0f, 1f);
        }
    }
    public float TurnRate {
        get {
            // The turn rate falls as mass grows relative to the inertia-damping stat. For example,
            // damping equal to mass gives (1 - 0.5^0.15) * 220, about 22 degrees per second, and
            // zero damping gives 0.
            return (1 - Mathf.Pow(rigid.mass / (Ship.Stats.GetStatValue(Stat.INERTIA_DAMPING) + rigid.mass), .15f)) * MAX_TURN;
        }
    }
    public float PredictedMaxSpeed {
        get {
            // Max Speed = Max Thrust / (Mass * Drag) => where drag = maxspeed / maxthrust //
            float totalThrust = 0;
            foreach (EngineModule module in modules) {
                totalThrust += module.thrust;
            }
            // Sums raw module thrust, without the efficacy and turbo factors used for the thrust
            // actually applied.
            return totalThrust / (rigid.mass * rigid.drag);
        }
    }
    public float EffectiveImpulse {
        get {
            return _effectiveImpulse;
        }
    }
    public bool TurboOn {
        get {
            return _turboOn;
        }
        set {
            _turboOn = value;
        }
    }
    public float TurnImpulse {
        get {
            return _targetTurnImpulse;
        }
        set {
            _targetTurnImpulse = Mathf.Clamp(value, -1, 1);
        }
    }
    public float HopDistance {
        get {
            if (_hopperCharge > 0) {
                // For example, a charge of 20 gives a hop of 100 units.
                return _hopperCharge * HOP_DIST_ENERGY;
            } else {
                return 0;
            }
        }
    }
    public SuperCoordinates HopDestination {
        get {
            return _hopDestination;
        }
    }
    public float HopChargeRate {
        get {
            return 55f;
        }
    }
    public bool HopEngaged {
        get {
            // The transition reference is set in StartHopper and ExecuteHop does not clear it, so
            // this stays true after the hop.
            return _hopTransition != null;
        }
    }
    public bool HopperCharging {
        get {
            return _hopperCharging;
        }
    }

    private Rigidbody rigid;
    private float _thrustImpulse = 0;
    private float _effectiveImpulse = 0;
    private float _targetTurnImpulse = 0;
    private float _turnImpulse = 0;
    private float _currentThrust = 0;
    private float _inertialDampers = 0;

    private SuperCoordinates _hopDestination;
    private float _hopperCharge = HOPPER_START_CHARGE;
    private bool _hopperCharging = false;
    private bool _turboOn;
    private HopTransition _hopTransition = null;
    public HopTransition hopTransitionPrefab;

    void Start() {
        rigid = GetComponent<Rigidbody>();
        _hopperCharge = HOPPER_START_CHARGE;
    }

    void Update() {

        UpdateHopper();

        // Forward speed is the z part of the velocity in the ship's local frame.
        speed = transform.InverseTransformDirection(Ship.Rigid.velocity).z;

        // Update Rotation //
        UpdateTurn();

        // Update Thrust //
        float thrust = 0;
        foreach (EngineModule module in modules) {
            thrust += module.Efficacy * module.thrust;
        }
        maxThrust = thrust;

        if (enginesSound != null) {
            // Engine volume follows the fraction of max thrust delivered in the last physics step.
            enginesSound.volume = EffectiveImpulse;
        }

        if (turboSound != null) {
            if (TurboOn) {
                // Turbo volume eases toward 30% of the effective impulse at 2 volume units per
                // second, and back to 0 when turbo is off.
                turboSound.volume = Mathf.MoveTowards(turboSound.volume, EffectiveImpulse * 0.3f, Time.deltaTime * 2f);
            } else {
                turboSound.volume = Mathf.MoveTowards(turboSound.volume, 0, Time.deltaTime * 2f);
            }
        }
    }

    void UpdateHopper() {
        if (HopperCharging) {
            float rate = HopChargeRate * Time.deltaTime;

            // Capping the charge at stored energy keeps this draw from taking the reactor below
            // zero.
            if (rate > Ship.Reactor.Energy) {
                rate = Ship.Reactor.Energy;
            }

            _hopperCharge += rate;
            Ship.Reactor.DrawEnergy(rate);


            // The destination starts from the ship's current super coordinates, so with no
            // positive charge it stays where the ship is.
            SuperCoordinates destination = new SuperCoordinates(Ship.SuperCoordinates);  // Calculate hop destination

            if (_hopperCharge > 0) {
                // Only local x and z move; the target is HopDistance ahead along the forward axis.
                Vector3 localDestination = Ship.Position + transform.forward * HopDistance;
                destination.localX = localDestination.x;
                destination.localZ = localDestination.z;
            }

            _hopDestination = SuperCoordinates.Normalized(destination);
        }
    }

    public void StartHopper() {
        if (GameManager.Transition != null) {
            Debug.LogWarning("Can't start transition");
        } else {
            // ExecuteHop uses this reference, so it must only be called after a StartHopper that
            // got past the transition check.
            _hopTransition = GameManager.StartTransition(hopTransitionPrefab) as HopTransition;
            _hopTransition.ship = Ship;
            _hopperCharging = true;
        }
    }

    public void ExecuteHop() {
        _hopperCharging = false;
        _targetTurnImpulse = 0; // Render the target turn impulse mute after hopping
        // A positive charge hops the current HopDistance; otherwise the transition fizzles, and
        // either way the charge returns to -50.
        if (_hopperCharge > 0) {
            _hopTransition.State = HopTransition.HopState.HOPPING;
            _hopTransition.distance = HopDistance;
        } else {
            _hopTransition.State = HopTransition.HopState.FIZZLED;
        }
        _hopperCharge = HOPPER_START_CHARGE;
    }

    void UpdateTurn() {

        // Decay turn impulse and lerp towards impulse //
        _turnImpulse = Mathf.Lerp(_turnImpulse, _targetTurnImpulse, Time.deltaTime * 4);

        // Rotation deliverd is proportional to turnImpulse (moves at turn rate for full impulse) //
        float rotationBase = TurnRate * _turnImpulse;
        // For example, a turn rate of 22 at half impulse turns 11 degrees per second, scaled by
        // the frame time.
        float degrees = rotationBase * Time.deltaTime;

        float angle = Ship.moduleContainer.localEulerAngles.z;
        if (angle > 180) {
            angle -= 360;
        }

        // The ship rotates about this system's up axis; the sign of the impulse sets the
        // direction.
        Ship.transform.Rotate(transform.up * degrees);
    }

    void FixedUpdate() {
        ImpulseFixedUpdate();
    }

    void ImpulseFixedUpdate() {

        // Set Thrust //
        float thrust = maxThrust * this.ThrustImpulse;

        // Each physics step costs 0.0006 energy per unit of thrust. For example, 1000 thrust costs
        // 0.6, and with turbo it costs 1.8 while giving 2500 thrust.
        float consumption = E_PER_THRUST * thrust;
        if (TurboOn) {
            thrust *= 2.5f;
            consumption *= 3f;
        }

        if (Ship.Reactor.Energy < consumption) {
            // When energy runs short, thrust is cut to what the energy buys, at the turbo rate (2.5
            // times the thrust for 3 times the energy) when turbo is on.
            thrust = Ship.Reactor.Energy / E_PER_THRUST * (TurboOn ? 2.5f / 3f : 1f);
            consumption = Ship.Reactor.Energy;
        }

        currentThrust = thrust;
        // With no thrust to give, the impulse is 0.
        _effectiveImpulse = maxThrust > 0 ? thrust / maxThrust : 0;

        // ForceMode.Force spreads the thrust over the physics step and takes the body's mass into
        // account.
        rigid.AddForce(transform.forward * thrust, ForceMode.Force);
        Ship.Reactor.DrawEnergy(consumption);

        _currentThrust = maxThrust * this.ThrustImpulse;
    }
}
