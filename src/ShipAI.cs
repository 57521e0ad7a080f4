/*
 * Drives one ship from a single current command. Scheduled tasks rescore candidate commands, pick
 * the best turret target and find the worst collision threat. Each frame, Update runs the handler
 * for the current command type, which sets interceptVector. Weapons then fire on their burst or
 * wave timers, and UpdateEngines turns interceptVector into thrust and turn impulses, bent away
 * from the collision threat. Calling Patrol, Attack or Hold sets assignedCommand, and after that
 * ChooseCommand no longer replaces the command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class ShipAI : MonoBehaviour {
	/// <summary>
	/// Seconds of current velocity projected ahead to place and size the collision search sphere.
	/// </summary>
	private const float COLLISION_LOOK_TIME = 3;
	/// <summary>
	/// Within this distance of a patrol target or of Home, the ship counts as arrived.
	/// </summary>
	private const float INTERCEPT_DISTANCE = 60;
	private float speedLimit;
	private Vector3 avoidance;
	private Vector3 steering;

	public float curiosityFactor = 1;
	public float patrolMemory = 30;
	public float aggressionFactor = 1;
	public float homesickFactor = 1;
	public float cowardiceFactor = 0;

	public float topSpeed = 20;
	public float easeDistance = 100;

	public float minCollisionThreat = 10;
	public float trafficThrottle = 1;
	public float trafficSpeed = 10;

	public float commandDuration = 5;
	public float threatDistance = 200;
	public float turretTrainRate = 0.1f;
	public int turretBurst = 1;
	public float turretBurstDelay = 0;
	public float missileWaveDelay = 5;
	public float missileFireArc = 90;
	public float fighterWaveDelay = 10;
	public float fighterRange = 600;

	//Debug info
	protected Vector3 interceptVector;
	private PatrolCommand bestPatrol;
	private AttackCommand bestAttack;
	private FleeCommand bestFlee;

	[ReadOnly] public Vector3 homePoint;
	/// <summary>
	/// Grows in Update by deltaTime times distance from Home over 6000, so at 600 units away it
	/// rises 0.1 per second. It resets only while a HomeCommand runs within INTERCEPT_DISTANCE.
	/// </summary>
	[ReadOnly] public float homesickness = 0;
	[ReadOnly] public float localStrength = 0;

	private Ship _ship;
	private Team _team;
	private AIVisualizer visualizerInstance = null;
	/// <summary>
	/// Once true, ChooseCommand exits at its first check, so automatic command choice stops for the
	/// life of this component.
	/// </summary>
	private bool assignedCommand = false;
	private ICommand command;
	private PersistentObject _homeBase;
	private Health turretTarget;
	/// <summary>
	/// Accuracy weight between 0 and 0.95 used by TurretFirePosition. It rises with each shot and
	/// returns to 0 when the turret target changes.
	/// </summary>
	private float turretTraining = 0;
	private int turretBurstCounter = 0;
	private float turretBurstTimer = 0;
	private float missileWaveTimer = 0;
	private float missileWaveCount = 0;
	private float fighterWaveTimer = 0;
	private Rigidbody _collisionThreat;
	/// <summary>
	/// Highest EvaluateCollision score found in the last collision scan. It is zero when nothing
	/// scored above zero.
	/// </summary>
	public float collisionThreatValue = 0;
	private int collisionThreats = 0;
	private float collisionThreatTotal = 0;
	/// <summary>
	/// Game time at which the ship last came within INTERCEPT_DISTANCE of each patrol target.
	/// </summary>
	protected Dictionary<PersistentObject, float> patrolTimes = new Dictionary<PersistentObject, float>();
	/// <summary>
	/// Shared by UpdateTargets and UpdateCollisionThreats. Each reads only the entries it has just
	/// filled. Overlaps beyond 512 colliders are not reported.
	/// </summary>
	private Collider[] colliderBuffer = new Collider[512];
	/// <summary>
	/// Holds each Rigidbody already scored in a scan, so a body with several colliders is counted
	/// once.
	/// </summary>
	private HashSet<Rigidbody> rigidHash = new HashSet<Rigidbody>();

	public Ship Ship {
		get {
			if (_ship == null) {
				_ship = GetComponent<Ship>();
			}
			return _ship;
		}
	}

	public Team Team {
		get {
			if (_team == null) {
				// Resolved once from the ship's owner and cached, so a later owner change does not
				// update it.
				_team = TeamManager.GetTeam(Ship.Owner.teamId);
			}
			return _team;
		}
	}

	public Vector3 Home {
		get {
			if (_homeBase != null) {
				return _homeBase.Position;
			}
			return homePoint;
		}
	}

	public PersistentObject HomeBase {
		get => _homeBase;
		set => _homeBase = value;
	}

	private bool IsMobile {
		get => Ship.Engines.ModuleCount > 0;
	}

	/// <summary>
	/// In UpdateAttack this is the range where the approach vector points fully at the enemy.
	/// Fighters take precedence over missiles, and missiles over turrets.
	/// </summary>
	private float AttackRange {
		get {
			if (Ship.Fighters.ModuleCount > 0) {
				return 400;
			}
			if (Ship.Missiles.ModuleCount > 0) {
				return Ship.Missiles.Range * 0.75f;
			}
			return Ship.Turrets.Range * 0.75f;
		}
	}


	private void Start() {
		//Set the ship's home point to its position on start
		homePoint = Ship.Position;

		//Schedule update tasks
		GameTaskManager.ScheduleTask(UpdateTargets, 0.1f, 0f, 0.5f);
		GameTaskManager.ScheduleTask(ChooseCommand, 4f, 0f, 0.5f);

		// Collision scanning is scheduled only if the ship has engines at Start.
		if (IsMobile) {
			GameTaskManager.ScheduleTask(UpdateCollisionThreats, 0.25f, 0.1f, 0.5f);
		}
	}

	private void Update() {
		// With no command, the ship neither steers nor fires any weapon.
		if (command == null) {
			return;
		}

		homesickness += Time.deltaTime * Vector3.Distance(transform.position, Home) / 6000;

		if (command is PatrolCommand patrol) {
			UpdatePatrol(patrol);
		} else if (command is HomeCommand home) {
			UpdateHome(home);
		} else if (command is AttackCommand attack) {
			UpdateAttack(attack);
		} else if (command is FleeCommand flee) {
			UpdateFlee(flee);
		} else if (command is HoldCommand hold) {
			UpdateHold(hold);
		} else {
			Debug.LogWarning($"Unhandled command: {command}");
		}

		if (IsMobile) {
			UpdateEngines();
		}

		if (Ship.Turrets.ModuleCount > 0) {
			UpdateTurrets();
		}

		if (Ship.Missiles.ModuleCount > 0) {
			UpdateMissiles();
		}

		if (Ship.Fighters.ModuleCount > 0) {
			UpdateFighters();
		}

		UpdateVisualizer();
	}

	public void Patrol(PersistentObject target) {
		command = new PatrolCommand(this, target, 0);
		assignedCommand = true;
	}

	public void Attack(Ship target) {
		command = new AttackCommand(this, target);
		assignedCommand = true;
	}

	public void Hold() {
		command = new HoldCommand();
		assignedCommand = true;
	}

	private void UpdateEngines() {
		// A zero vector leaves the previous thrust and turn impulses in place. Hold uses a tiny
		// non-zero vector so this path still runs.
		if (interceptVector.magnitude == 0) {
			return;
		}

		//Initialize avoidance as the intercep vector
		avoidance = interceptVector;

		//If there are collision threats, use that to determine the avoidance vector
		if (_collisionThreat != null) {
			// Points away from the threat at 90% of the intercept speed.
			avoidance = (transform.position - _collisionThreat.transform.position).normalized * interceptVector.magnitude * 0.9f;
		}

		//Apply a speed limit based on the traffic density
		if (collisionThreatTotal > 1) {
			// Example with defaults: a total of 100 gives 0.99^100 ≈ 0.37, so the limit is 10 +
			// 0.37 × 10 ≈ 13.7 rather than 20.
			speedLimit = Mathf.Lerp(trafficSpeed, topSpeed, Mathf.Pow(0.99f, collisionThreatTotal));
		} else {
			speedLimit = topSpeed;
		}

		//Gradually turn toward the avoidance vector
		float angle = Vector3.Angle(interceptVector, avoidance) * Mathf.Deg2Rad;
		// With half the angle and no magnitude change, steering points midway between intercept
		// and avoidance and keeps interceptVector's length.
		steering = Vector3.RotateTowards(interceptVector, avoidance, angle / 2, 0);

		//Apply the speed limit to the steering vector
		steering = Vector3.ClampMagnitude(steering, speedLimit);

		// Cosine between the steering direction and facing. Thrust is applied only when the
		// forward part of the desired speed exceeds the current speed. Facing away gives a
		// negative value, so thrust is zero.
		float forwardMove = Vector3.Dot(steering.normalized, transform.forward);
		float turnAmount = Intercept.DeltaDegrees(transform, steering);

		if (steering.magnitude * forwardMove > Ship.Rigid.velocity.magnitude) {
			Ship.Engines.ThrustImpulse = steering.magnitude * forwardMove;
		} else {
			Ship.Engines.ThrustImpulse = 0;
		}

		//Turn toward the steering vector
		if (Mathf.Abs(turnAmount) > 5 && steering.magnitude > 0) {
			// The 5 degree dead zone stops jitter. Outside it, the impulse is proportional, so a
			// 60 degree error gives 0.5.
			Ship.Engines.TurnImpulse = turnAmount / 120;
		} else {
			Ship.Engines.TurnImpulse = 0;
		}
	}

	private void UpdateTurrets() {
		//If still in burst delay, continue counting. If burst complete, reset.
		if (turretBurstCounter >= turretBurst) {
			if (turretBurstTimer < turretBurstDelay) {
				turretBurstTimer += Time.deltaTime;
			} else {
				turretBurstCounter = 0;
				turretBurstTimer = 0;
			}
		} else {
			if (!Ship.Turrets.IsReadyToFire) {
				return;
			}
			if (turretTarget == null || !turretTarget.IsAlive) {
				return;
			}

			Ship.Turrets.Fire(TurretFirePosition());
			turretBurstCounter++;
			// With the default rate of 0.1, ten shots raise training from 0 to the 0.95 cap.
			turretTraining = Mathf.MoveTowards(turretTraining, 0.95f, turretTrainRate);
		}
	}

	private void UpdateMissiles() {
		//Launch missiles in waves
		if (missileWaveCount < Ship.Missiles.ModuleCount) {
			//Fire missiles on an attack
			if (command is AttackCommand attack) {
				//Not ready to fire
				if (!Ship.Missiles.IsReadyToFire) {
					return;
				}

				//No target
				if (attack.target == null) {
					return;
				}

				//Not in range
				float dist = Vector3.Distance(Ship.Position, attack.target.Position);
				// Fires only between 50 units and 90% of missile range, and within half the arc to
				// each side of forward, which is ±45 degrees by default.
				if (dist > Ship.Missiles.Range * 0.9f) {
					return;
				}

				//Too close
				if (dist < 50) {
					return;
				}

				//Not facing
				float angle = Vector3.Angle(transform.forward, attack.target.Position - Ship.Position);
				if (angle > missileFireArc / 2) {
					return;
				}

				//Fire!
				Ship.Missiles.Fire(attack.target.Bridge.Health);
				missileWaveCount++;
			}
		} else {
			//Wait for the wave to end before launching again
			if (missileWaveTimer < missileWaveDelay) {
				missileWaveTimer += Time.deltaTime;
			} else {
				missileWaveTimer = 0;
				missileWaveCount = 0;
			}
		}
	}

	private void UpdateFighters() {
		// The wave timer advances only while a wave is ready. After the timer passes the delay, a
		// launch happens on the first frame an attack target is within fighterRange.
		if (Ship.Fighters.WavesReady < 1) {
			return;
		}

		//Launch fighters in waves
		if (fighterWaveTimer > fighterWaveDelay) {
			//Fire fighters on an attack
			if (command is AttackCommand attack) {
				//No target
				if (attack.target == null) {
					return;
				}

				//Not in range
				float dist = Vector3.Distance(Ship.Position, attack.target.Position);
				if (dist > fighterRange) {
					return;
				}

				//Fire!
				Ship.Fighters.LaunchWave(attack.target);
				fighterWaveTimer = 0;
			}
		} else {
			//Wait for the wave to end before launching again
			fighterWaveTimer += Time.deltaTime;
		}
	}

	protected virtual void UpdatePatrol(PatrolCommand patrol) {
		//End patrol if destroyed
		if (patrol.Target == null) {
			// ChooseCommand replaces the cleared command only while assignedCommand is false.
			command = null;
			return;
		}

		float dist = Vector3.Distance(patrol.Target.Position, Ship.Position);
		// On arrival only the visit time is recorded, and interceptVector keeps its last value.
		if (dist < INTERCEPT_DISTANCE) {
			patrolTimes[patrol.Target] = GameManager.GameTime;
		} else {
			interceptVector = CalculateIntercept(patrol.Target.Position);
		}
	}

	protected virtual void UpdateHome(HomeCommand home) {
		float dist = Vector3.Distance(Ship.Position, Home);
		if (dist < INTERCEPT_DISTANCE) {
			homesickness = 0;
		}
		interceptVector = CalculateIntercept(Home);
	}

	protected virtual void UpdateAttack(AttackCommand attack) {
		if (attack.target == null) {
			return;
		}

		//Distance at which to stop getting closer
		float attackRange = AttackRange;

		//Get positional vectors
		float enemyRange = Vector3.Distance(Ship.Position, attack.target.Position);
		var toEnemyVector = (attack.target.Position - Ship.Position).normalized;
		var toAvoidanceVector = Vector3.Cross(toEnemyVector, Vector3.up).normalized;

		//Interpolate final vector
		float range01 = enemyRange / attackRange;
		interceptVector = Vector3.Lerp(toAvoidanceVector, toEnemyVector, range01) * topSpeed;
	}

	protected virtual void UpdateFlee(FleeCommand flee) {
		//End flight if the enemy is destroyed
		if (flee.Enemy == null) {
			command = null;
			return;
		}
		// Heads straight away from the enemy at full speed, with no easing.
		interceptVector = (Ship.Position - flee.Enemy.Position).normalized * topSpeed;
	}

	protected virtual void UpdateHold(HoldCommand hold) {
		interceptVector = transform.forward.normalized * 0.00001f;//Avoid a divide by zero NaN error
	}

	/// <summary>
	/// Caps the vector to the target at topSpeed, reduced linearly inside easeDistance. Example: 50
	/// away with easeDistance 100 and topSpeed 20 gives a cap of 10, so the 50-unit vector shrinks
	/// to 10.
	/// </summary>
	protected Vector3 CalculateIntercept(Vector3 targetPos) {
		float dist = Vector3.Distance(Ship.Position, targetPos);
		float topSpeed = this.topSpeed;

		if (dist < easeDistance) {
			topSpeed = this.topSpeed * (dist / easeDistance);
		}

		return Vector3.ClampMagnitude(targetPos - Ship.Position, topSpeed);
	}

	/// <summary>
	/// Builds a home command, plus a patrol, attack and flee candidate for each visible persistent
	/// as each factor allows. It then adopts the highest-valued one. The this == null check stops
	/// the scheduled task from working after the component is destroyed.
	/// </summary>
	protected virtual IEnumerable ChooseCommand() {
		if (this == null || assignedCommand) {
			yield break;
		}

		var commands = new List<ICommand>();

		//Add the HomeCommand
		commands.Add(new HomeCommand(this, homesickness));

		//Collect local strength from nearby friendly ships
		{
			// Sums threatLevel of friendly ships within 500 units. The value is exposed for
			// debugging and for command scoring.
			localStrength = 0;

			foreach (Ship ship in GameWorld.ActiveShips) {
				if (ship == null) {
					continue;
				}

				if (Team.IsFriend(ship.Owner)) {
					float dist = Vector3.Distance(Ship.Position, ship.Position);
					if (dist < 500) {
						localStrength += ship.threatLevel;
					}
				}
			}
		}

		//Add commands for everything that can be seen
		foreach (PersistentObject op in GameWorld.ActivePersistents) {
			//Skip managers
			if (op.Visible == null) {
				continue;
			}

			//Skip invisibles
			if (!CanSee(op.Visible)) {
				continue;
			}

			//Add patrols for curiosity
			//Add patrols to places we haven't been to or haven't been to in a while
			if (curiosityFactor > 0) {
				// A place never visited scores as if last seen patrolMemory seconds before the game
				// began, ranking it above places visited recently.
				float patrolAge = GameManager.GameTime + patrolMemory;
				if (patrolTimes.ContainsKey(op)) {
					patrolAge = GameManager.GameTime - patrolTimes[op];
				}
				var patrol = new PatrolCommand(this, op, patrolAge);
				commands.Add(patrol);
			}

			//Add attack commands based on the aggression value
			if (aggressionFactor > 0) {
				if (op is Ship other) {
					var attack = new AttackCommand(this, other);
					commands.Add(attack);
				}
			}

			//Add flee commands based on the cowardice value
			if (cowardiceFactor > 0) {
				if (op is Ship other) {
					var flee = new FleeCommand(this, other);
					commands.Add(flee);
				}
			}
		}

		// The best of each kind is kept only for the visualizer text.
		bestPatrol = default;
		bestAttack = default;
		bestFlee = default;
		// Only a score above zero can win, and ties keep the earlier candidate. If nothing scores
		// above zero, the command becomes null.
		float bestScore = 0;
		ICommand best = null;
		foreach (ICommand command in commands) {
			if (command is PatrolCommand c1) {
				if (c1.Value > bestPatrol.Value) {
					bestPatrol = c1;
				}
			}

			if (command is AttackCommand c2) {
				if (c2.Value > bestAttack.Value) {
					bestAttack = c2;
				}
			}

			if (command is FleeCommand c3) {
				if (c3.Value > bestFlee.Value) {
					bestFlee = c3;
				}
			}

			if (command.Value > bestScore) {
				best = command;
				bestScore = command.Value;
			}
		}

		this.command = best;
		yield return null;
	}

	private IEnumerable UpdateTargets() {
		if (this == null || this.gameObject == null) {
			yield break;
		}

		// Built as a local so the field, and the training reset, change only once per scan.
		Health turretTarget = null;
		float turretValue = 0;

		int hits = Physics.OverlapSphereNonAlloc(transform.position, threatDistance, colliderBuffer, TeamManager.ThreatLayerMask);
		for (int i = 0; i < hits; i++) {
			var col = colliderBuffer[i];

			Health health = col.GetComponent<Health>();
			if (health != null && health.IsAlive) {
				if (!CanSee(health.Visible)) {
					continue;
				}

				if (Ship.Turrets.ModuleCount > 0) {
					float targetValue = EvaluateTurretTarget(health);
					if (targetValue > turretValue) {
						turretTarget = health;
						turretValue = targetValue;
					}
				}
			}
		}

		//Reset turretTraining
		if (turretTarget != this.turretTarget) {
			this.turretTarget = turretTarget;
			turretTraining = 0;
		}
		yield return null;
	}

	private IEnumerable UpdateCollisionThreats() {
		if (this == null || this.gameObject == null) {
			yield break;
		}

		_collisionThreat = null;
		collisionThreatValue = 0;
		collisionThreatTotal = 0;
		collisionThreats = 0;

		//Collision avoidance
		var center = Ship.Position + Ship.Rigid.velocity * COLLISION_LOOK_TIME;
		var sizeEstimate = Ship.Rigid.velocity.magnitude * COLLISION_LOOK_TIME + 10;
		int hits = Physics.OverlapSphereNonAlloc(center, sizeEstimate, colliderBuffer, TeamManager.CollisionLayerMask);

		rigidHash.Clear();
		for (int i = 0; i < hits; i++) {
			var col = colliderBuffer[i];

			//Skip rules
			Rigidbody other = col.attachedRigidbody;
			if (other == null) {
				continue;
			}

			//Skip self
			if (other == Ship.Rigid) {
				continue;
			}

			if (rigidHash.Contains(other)) {
				continue;
			}

			//Distance test using future positions of both
			float eval = EvaluateCollision(other);

			//Count number of threats
			if (eval > 0.1f) {
				collisionThreats++;
			}
			collisionThreatTotal += eval;

			if (eval > collisionThreatValue) {
				collisionThreatValue = eval;
				_collisionThreat = other;
			}

			rigidHash.Add(other);
		}
		yield return null;
	}

	/// <summary>
	/// Evaluate the collision threat value of another Rigidbody
	/// </summary>
	private float EvaluateCollision(Rigidbody other) {
		//Distance using current positions
		float curDist = Vector3.Distance(Ship.Position, other.position);
		//Distance using 'future' positions
		float futDist = Vector3.Distance(Ship.Position + Ship.Rigid.velocity, other.position + other.velocity);

		//Add a buffer
		float buff = curDist - futDist + 2;
		if (buff <= 0) {
			return 0;
		}

		// A body heavier than this ship scores higher; one of half the mass scores half.
		float weight = other.mass / Ship.Rigid.mass;

		return buff * weight;
	}

	private float EvaluateTurretTarget(Health target) {
		// Non-enemies score 0, so they can never replace a positive choice.
		if (!Team.IsEnemy(target)) {
			return 0;//Don't shoot friends
		}
		float range = Ship.Turrets.Range;

		//Get distance
		float dist = Vector3.Distance(transform.position, target.transform.position);
		if (dist > range) {
			return 0;
		}

		//Get module threat value
		float value = 0;
		var module = target.GetComponent<ShipModule>();
		if (module != null) {
			value = module.ThreatLevel;
		} else {
			var m = target.GetComponent<Missile>();
			if (m != null) {
				value = m.damage;
			}

			var f = target.GetComponent<Fighter>();
			if (f != null) {
				value = f.attackDamage * f.fireRate;
			}
		}

		//Compute the value
		value /= dist;

		return value;
	}

	protected bool CanSee(Visible visible) {
		return VisibilityManager.CanShipSee(Ship, visible);
	}

	protected Vector3 TurretFirePosition() {
		Vector3 firePoint = Ship.Position;
		if (turretTarget != null) {
			//Not perfect aim
			float dist = Vector3.Distance(Ship.Position, turretTarget.transform.position);
			// The guess lands anywhere within half the target distance. The random weight between
			// training and 1 blends it toward the true lead point, so a trained turret at 0.95
			// fires almost on the intercept.
			var guessPos = turretTarget.transform.position + UnityEngine.Random.insideUnitSphere * dist / 2;
			var guessIntercept = Intercept.FirstOrderIntercept(
				Ship.Position,
				Ship.Rigid.velocity,
				Ship.Turrets.ProjectileSpeed,
				turretTarget.transform.position,
				turretTarget.Rigidbody.velocity);

			//Compute the estimated window
			float weight = UnityEngine.Random.Range(turretTraining, 1);
			firePoint = Vector3.Lerp(guessPos, guessIntercept, weight);

			//Ignore vertical component for now
			firePoint.y = 0;
		}

		return firePoint;
	}

	private void OnDestroy() {
		if (visualizerInstance != null) {
			Destroy(visualizerInstance.gameObject);
		}
	}

	private void UpdateVisualizer() {
		// The visualizer is created on demand and destroyed when the option is switched off or
		// when this object is destroyed.
		if (Manager<TeamManager>.Instance.visualizeAI) {
			if (visualizerInstance == null) {
				visualizerInstance = Instantiate(Manager<TeamManager>.Instance.aiVisualizerPrefab);
			}
			visualizerInstance.transform.position = Ship.Position;
			visualizerInstance.intercept.vector = interceptVector;
			visualizerInstance.avoidance.vector = avoidance;
			visualizerInstance.steering.vector = steering;
			visualizerInstance.Command = command;
			visualizerInstance.commandValues.text =
				bestPatrol + "\n" +
				bestAttack + "\n" +
				bestFlee +
				"\nAttack Range: " + AttackRange +
				"\nEnergy: " + Ship.Reactor.Energy +
				"\nHull: " + Ship.hullIntegrity +
				"\nPlayer Disposition: " + Team.GetDisposition(TeamId.PLAYER) +
				"\nTotal Collision Threat: " + collisionThreatTotal +
				"\nLocal Strength: " + localStrength;

		} else if (visualizerInstance != null) {
			Destroy(visualizerInstance.gameObject);
		}
	}
}
