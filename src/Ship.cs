/*
 * Keeps a ship's modules in a map keyed by hex coordinate, built from the ShipModule children of
 * moduleContainer, and turns that map into rigidbody mass, centre of mass, radius, health totals
 * and the module set handed to each ship system component. RefreshBuild is the single rebuild
 * point: Start, saving, module loss and Shipbuilder all call it after the children change. Each
 * in-game frame, Update repairs the most damaged module and kills the bridge at the origin once
 * summed module health falls below the hullCollapse fraction. A module's death finds and breaks
 * off modules no longer connected to the origin, and the ship itself is killed once no module
 * remains at the origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;


[RequireComponent(typeof(Rigidbody))]
public class Ship : PersistentObject
{
	// Public constants
	public const float ANGULAR_DRAG = 16;
	public const float DRAG = 0.65f;
	/// <summary>
	/// Serves both as the impulse threshold below which a collision does nothing and as the divisor
	/// that turns damage into sound volume.
	/// </summary>
	public const float COLLISION_MIN_IMPULSE = 100.0f;
	public const float COLLISION_DAMAGE = 0.01f;

	// Public members
	public Transform moduleContainer;
	public float hullIntegrity;
	/// <summary>
	/// Fraction of totalHealth below which the bridge is killed; a value of zero or less turns off
	/// both repair and the collapse check in Update.
	/// </summary>
	public float hullCollapse = 0.5f;
	public float threatLevel = 0.0f;

	// Private references
	Owner _owner;
	EntityStats _stats;
	ShipCommodities _commodities;
	protected Rigidbody _rigid;

	// Systems
	private CommandSystem _commandSystem;
	private ReactorSystem _reactorSystem;
	private EngineSystem _engineSystem;
	private StabilizerSystem _stabilizerSystem;
	private ArmorSystem _armorSystem;
	private CargoSystem _cargoSystem;
	private SurveySystem _surveySystem;
	private TurretSystem _turretSystem;
	private MissileSystem _missileSystem;
	private FighterSystem _fighterSystem;
	ShipDropTable _dropTable;

	// Private values
	Dictionary<HexCoordinates, ShipModule> modules = new Dictionary<HexCoordinates, ShipModule>();
	/// <summary>
	/// Captured once in Awake from the starting local scale and used as the mass multiplier, so
	/// later changes to Scale do not change mass.
	/// </summary>
	private float _normalScale;
	private float _radius;
	public float totalHealth;

	// Getters
	public float Scale {
		get {
			return transform.localScale.x;
		}
		set {
			float scale = value;
			// The scale is clamped to 0.01. A zero scale would collapse the
			// transform and zero out Radius.
			if (scale < 0.01f)
			{
				Debug.LogError("Scale too low, setting to 0.01f");
				scale = 0.01f;
			}
			transform.localScale = new Vector3 (scale, scale, scale);
		}
	}
	public Owner Owner {
		get {
			if (_owner == null) 
			{
				_owner = GetComponent<Owner> ();
			}
			return _owner;
		}
	}
	public override bool IsPermanent
	{
		get {
			return false;
		}
	}
	/// <summary>
	/// Like the system getters below, finds an existing component first and adds one only when none
	/// is present, so a reference is always returned.
	/// </summary>
	public EntityStats Stats
	{
		get {
			if (_stats == null) {
				_stats = GetComponent<EntityStats> ();
			}
			if (_stats == null)
			{
				_stats = gameObject.AddComponent<EntityStats> ();
			}
			return _stats;
		}
	}
	public ShipCommodities Commodities
	{
		get {
			if (_commodities == null) {
				_commodities = GetComponent<ShipCommodities> ();
			}
			if (_commodities == null)
			{
				_commodities = gameObject.AddComponent<ShipCommodities> ();
			}
			return _commodities;
		}
	}
	public Rigidbody Rigid
	{
		get {
			if (_rigid == null) {
				_rigid = GetComponent<Rigidbody> ();
			}
			return _rigid;
		}
	}
	public bool CollidersEnabled {
		set {
			foreach (ShipModule module in modules.Values) {
				module.Collider.enabled = value;
			}
		}
	}
	/// <summary>
	/// _radius is the largest module local-position magnitude from RefreshBuild; for a farthest
	/// module at 3 and Scale 2 this gives (3 + 0.5) * 2 = 7.
	/// </summary>
	public float Radius {
		get {
			return (_radius + 0.5f) * Scale;
		}
	}
	public CommandSystem CommandSystem
	{
		get {
			if (_commandSystem == null) {
				_commandSystem = GetComponent<CommandSystem> ();
			}
			if (_commandSystem == null)
			{
				_commandSystem = gameObject.AddComponent<CommandSystem> ();
			}
			return _commandSystem;
		}
	}
	public ReactorSystem Reactor
	{
		get {
			if (_reactorSystem == null)
			{
				_reactorSystem = GetComponent<ReactorSystem> ();
			}
			if (_reactorSystem == null) {
				_reactorSystem = gameObject.AddComponent<ReactorSystem> ();
			}
			return _reactorSystem;
		}
	}
	public EngineSystem Engines
	{
		get {
			if (_engineSystem == null)
			{
				_engineSystem = GetComponent<EngineSystem> ();
			}
			if (_engineSystem == null) {
				_engineSystem = gameObject.AddComponent<EngineSystem> ();
			}
			return _engineSystem;
		}
	}
	public StabilizerSystem Stabilizers
	{
		get {
			if (_stabilizerSystem == null)
			{
				_stabilizerSystem = GetComponent<StabilizerSystem> ();
			}
			if (_stabilizerSystem == null)
			{
				_stabilizerSystem = gameObject.AddComponent<StabilizerSystem> ();
			}
			return _stabilizerSystem;
		}
	}
	public ArmorSystem Armor
	{
		get {
			if (_armorSystem == null)
			{
				_armorSystem = GetComponent<ArmorSystem> ();
			}
			if (_armorSystem == null)
			{
				_armorSystem = gameObject.AddComponent<ArmorSystem> ();
			}
			return _armorSystem;
		}
	}
	public CargoSystem Cargo
	{
		get {
			if (_cargoSystem == null)
			{
				_cargoSystem = GetComponent<CargoSystem> ();
			}
			if (_cargoSystem == null)
			{
				_cargoSystem = gameObject.AddComponent<CargoSystem> ();
			}
			return _cargoSystem;
		}
	}
	public SurveySystem Surveyor
	{
		get {
			if (_surveySystem == null)
			{
				_surveySystem = GetComponent<SurveySystem> ();
			}
			if (_surveySystem == null)
			{
				_surveySystem = gameObject.AddComponent<SurveySystem> ();
			}
			return _surveySystem;
		}
	}
	public TurretSystem Turrets
	{
		get {
			if (_turretSystem == null)
			{
				_turretSystem = GetComponent<TurretSystem> ();
			}
			if (_turretSystem == null)
			{
				_turretSystem = gameObject.AddComponent<TurretSystem> ();
			}
			return _turretSystem;
		}
	}
	public MissileSystem Missiles
	{
		get {
			if (_missileSystem == null)
			{
				_missileSystem = GetComponent<MissileSystem> ();
			}
			if (_missileSystem == null)
			{
				_missileSystem = gameObject.AddComponent<MissileSystem> ();
			}
			return _missileSystem;
		}
	}
	public FighterSystem Fighters
	{
		get {
			if (_fighterSystem == null)
			{
				_fighterSystem = GetComponent<FighterSystem> ();
			}
			if (_fighterSystem == null)
			{
				_fighterSystem = gameObject.AddComponent<FighterSystem> ();
			}
			return _fighterSystem;
		}
	}
	/// <summary>
	/// The module at the origin; the ship is killed when nothing remains there.
	/// </summary>
	public ShipModule Bridge
	{
		get {
			return GetModuleAt(HexCoordinates.Origin);
		}
	}
	public ICollection<ShipModule> Modules
	{
		get {
			return modules.Values;
		}
	}

	// Core functions
	private void Awake()
	{
		// Runs before Start, so the scale used for mass is the one the object was created with.
		_normalScale = transform.localScale.x;
		_dropTable = GetComponent<ShipDropTable> ();
	}
	protected override void Start()
	{
		base.Start ();
		if (Visible == null)
		{
			_visible = gameObject.AddComponent<Visible> ();
		}
		// RefreshBuild must run first because RefreshTotalHealth sums the map it fills, and the
		// reactor is filled only after the systems have seen the modules.
		RefreshBuild ();
		RefreshTotalHealth ();
		Reactor.Energy = Reactor.MaxEnergy;
	}
	protected override void Update()
	{
		base.Update ();

		// Repair, collapse and radar colouring are all skipped outside the in-game context.
		if (GameManager.Context != GameManager.GameContext.IN_GAME)
		{
			return;
		}
	
		if (hullCollapse <= 0)
		{
			return;
		}

		float currentHealth = 0;
		// Crew repair scales with crew count; e.g. base 10 plus 2 per crew with 5 crew gives 20,
		// times 0.01 is 0.2 health per second, or 0.004 in a 0.02 s frame.
		float repairRate = Stats.GetStatValue (Stat.REPAIR_RATE_100) + Stats.GetStatValue (Stat.CREW_REPAIR_100) * Commodities.Crew;
		float repairToModule = repairRate * 0.01f * Time.deltaTime;
		// Only the module with the strictly largest missing health is repaired each frame; on ties
		// the first one found keeps it, and if no module is damaged nothing is repaired.
		ShipModule lowestHealth = null;
		float lowestHealthDeficit = 0;
		foreach (ShipModule module in modules.Values) {
			float deficit = module.Health.maxHealth - module.Health.current;
			if (deficit > lowestHealthDeficit) {
				lowestHealth = module;
				lowestHealthDeficit = deficit;
			}
			currentHealth += module.Health.current;
		}
		if (lowestHealth != null) {
			lowestHealth.Health.Repair (repairToModule);
		}

		// Compares current health against totalHealth, which only changes when RefreshTotalHealth
		// runs.
		float hullRatio = currentHealth / totalHealth;
		if (hullRatio < hullCollapse)
		{
			ShipModule bridge = GetModuleAt (HexCoordinates.Origin);
			if (bridge != null) {
				bridge.Health.Kill ();
			}
		}
		// Rescales the ratio so the collapse point is 0 and full health is 1; with hullCollapse
		// 0.5, a ratio of 0.75 gives (0.75 - 0.5) / 0.5 = 0.5, and below collapse the value goes
		// negative.
		hullIntegrity = (hullRatio - hullCollapse) / (1 - hullCollapse);

		if (EdgedarTarget != null) 
		{
			// The icon colour shows whether this ship's team is hostile to the player team.
			if (Owner.Team.IsEnemy(TeamId.PLAYER))
				EdgedarTarget.iconColor = Manager<TeamManager>.Instance.enemyColor;
			else
				EdgedarTarget.iconColor = Manager<TeamManager>.Instance.friendlyColor;
		}
	}
	public void RepairFully()
	{
		foreach (ShipModule module in Modules) {
			module.Health.current = module.Health.maxHealth;
		}
	}

	// Modules
	public void AddModule(ShipModule module, HexCoordinates coordinates)
	{
		if (modules.ContainsKey (coordinates)) {
			Debug.LogError ("Already module at " + coordinates + " (" + modules[coordinates] + ")");
			return;
		}
		// Positions come from the shared ship grid, so coordinates must lie inside the grid
		// Shipbuilder holds.
		module.coordinates = coordinates;
		module.ship = this;
		module.transform.parent = moduleContainer;
		module.transform.localRotation = Quaternion.identity;
		module.transform.localPosition = Manager<Shipbuilder>.Instance.shipGrid.GetCellPosition (coordinates);
		module.transform.localScale = new Vector3 (1, 1, 1);
		if (module is IStatModifier)
		{
			Stats.AddStatModifier ((IStatModifier)module);
		}

	}
	public void RemoveModule(ShipModule module)
	{
		// The flag makes RefreshBuild skip the module even while it is still a child of
		// moduleContainer.
		module.removed = true;
		modules.Remove (module.coordinates);
		module.Health.OnKilled -= OnModuleKilled;
		if (module is IStatModifier)
		{
			Stats.RemoveStatModifier ((IStatModifier)module);
		}
	}
	public ShipModule GetModuleAt(HexCoordinates coordinates)
	{
		if (modules.ContainsKey (coordinates)) {
			return modules [coordinates];
		} else {
			return null;
		}
	}
	/// <summary>
	/// False both when no module is at the coordinate and when the module there is not alive;
	/// FindOrphans uses this as its flood-fill test.
	/// </summary>
	public bool HasModuleAt(HexCoordinates coord)
	{
		if (modules.ContainsKey (coord)) {
			return modules [coord].IsAlive;
		}
		return false;
	}
		
	// Utility
	public void RefreshBuild()
	{
		// Clears the map and recomputes everything from children, so it can be called repeatedly
		// after any change to the container.
		float mass = 0.0f;
		modules.Clear ();
		Vector3 center = Vector3.zero;
		_radius = 0.0f;
		foreach (Transform child in moduleContainer) 
		{
			ShipModule module = child.GetComponent<ShipModule> ();
			if (module == null) 
			{
				Debug.LogWarning ("Module container contains non-module child");
				continue;
			}
			if (module.removed)
				continue;
			// When two children share a coordinate the first one in child order is kept and the
			// later one is logged and ignored.
			if (modules.ContainsKey (module.coordinates)) 
			{
				Debug.LogError ("Multiple modules with same coordinates: " + module.coordinates);
				continue;
			}
			if (module is IStatModifier) 
			{
				Stats.AddStatModifier ((IStatModifier)module);
			}
			modules [module.coordinates] = module;
			mass += module.mass;
			center += module.transform.localPosition;
			// Each module's armour rating is taken from the ship-wide ARMOR stat at rebuild time.
			module.Health.armorRating = Stats.GetStatValue (Stat.ARMOR);
			if (module.transform.localPosition.magnitude > _radius)
			{
				_radius = module.transform.localPosition.magnitude;
			}
			// Unsubscribing before subscribing keeps exactly one handler per module across
			// repeated rebuilds.
			module.Health.OnKilled -= OnModuleKilled;
			module.Health.OnKilled += OnModuleKilled;
			if (_dropTable != null)
			{
				module.Dropper.dropPrefab = _dropTable.SelectDrop ();
			}
		}
		// The centre of mass is the plain average of module local positions, ignoring module
		// masses; an empty ship keeps the zero vector.
		if (modules.Count != 0) {
			center /= modules.Count;
		}
		Rigid.mass = mass * _normalScale;
		Rigid.centerOfMass = center;
		Rigid.angularDrag = ANGULAR_DRAG;
		Rigid.drag = DRAG;

		// Every system gets the same live view of the map, rebuilt in this call.
		this.CommandSystem.RefreshModules (modules.Values);
		Reactor.RefreshModules (modules.Values);
		Engines.RefreshModules (modules.Values);
		Stabilizers.RefreshModules (modules.Values);
		Armor.RefreshModules (modules.Values);
		Cargo.RefreshModules (modules.Values);
		Surveyor.RefreshModules (modules.Values);
		Turrets.RefreshModules (modules.Values);
		Missiles.RefreshModules (modules.Values);
		Fighters.RefreshModules (modules.Values);

		RefreshThreatLevel ();
	}
	public void RefreshTotalHealth()
	{
		totalHealth = 0;
		foreach (ShipModule module in modules.Values) {
			totalHealth += module.Health.maxHealth;
		}
	}
	[Sirenix.OdinInspector.Button("Refresh Threat")]
	public void RefreshThreatLevel()
	{
		// Sums over every ShipModule child of moduleContainer, not the map, so modules flagged
		// removed but still parented are counted.
		threatLevel = 0.0f;
		foreach (Transform child in moduleContainer) 
		{
			ShipModule module = child.GetComponent<ShipModule> ();
			if (module == null)
				continue;
			threatLevel += module.ThreatLevel;
		}
	}

	// Save/Load
	public override PersistentData GetSaveData ()
	{
		// Rebuilds first so the saved module list matches the current children.
		RefreshBuild ();
		ShipData data = new ShipData ();
		PopulateDefaultSave (data);
		data.moduleData = new List<ModuleData> ();
		foreach (ShipModule module in modules.Values) {
			data.moduleData.Add (module.GetSaveData ());
		}
		return data;
	}
	public override void LoadFromData (PersistentData data)
	{
		base.LoadFromData (data);
		ShipData shipData = (ShipData)data;
		Shipbuilder.BuildShipFromData (this, shipData);
		// Needed after loading because BuildShipFromData rebuilds the map but does not recompute
		// totalHealth.
		RefreshTotalHealth ();
	}
	protected override void Kill()
	{
		base.Kill ();

		GameObject effect = PoolingManager.GetInstance ("Small Destruction");
		effect.transform.position = transform.position;

		// The event fires before Destroy, while the ship object still exists for listeners.
		GameEventManager.ShipKilled (this);
		Destroy (gameObject);
	}
	public override PersistentObject EditorUpdate ()
	{
		// Works on the object returned by the base call, which may be a different instance from
		// this one.
		Ship ship = base.EditorUpdate () as Ship;
		ship.RefreshBuild ();
		foreach (ShipModule module in ship.modules.Values) {
			module.Health.current = module.Health.maxHealth;
		}
		return ship;
	}

	private void OnCollisionEnter (Collision collision)
	{
		// Attempt to get rigidbody of collider which was hit
		Rigidbody r = collision.gameObject.GetComponentInParent<Rigidbody> ();
		if (r == null)
		{
			return;
		}

		// Return early if this was object collided with self
		if (r == Rigid)
		{
			return;
		}

		// Scale the impulse in proportion to the ratio of masses
		float massRatio = Mathf.Sqrt(r.mass / Rigid.mass);
		// Example: other mass 400 and own mass 100 give a ratio of 2, so an impulse of 150 becomes
		// 300; damage is then (300 - 100) * 0.01 / (0.02 fixed step * 2 contacts) = 50 per
		// contact, and volume is sqrt(50) / 100, about 0.07.
		float impulse = collision.impulse.magnitude * massRatio;

		// Do nothing related to collisions below impulse threshold
		if (impulse <= COLLISION_MIN_IMPULSE)
		{
			return;
		}

		// Calculate damage (adjusted for impulse threshold and spread over contacts)
		float damage = (impulse - COLLISION_MIN_IMPULSE) * COLLISION_DAMAGE / (Time.fixedDeltaTime * collision.contacts.Length);

		// Calculate volume from damage
		float volume = Mathf.Sqrt (damage) / COLLISION_MIN_IMPULSE;

		// Play sound
		SoundManager.PlaySound (SoundManager.GameSound.SHIP_COLLISION, transform.position, volume);

		// Damage each point of contact
		foreach (ContactPoint c in collision.contacts)
		{
			// Damage thisCollider
			Health h = c.thisCollider.GetComponent<Health> ();
			// Only the collider on this ship at each contact is damaged; the other body is left to
			// its own collision handling.
			if (h != null)
			{
				// Damage is attributed to the other body's team when it has an Owner, otherwise to
				// no team.
				Owner o = r.GetComponent<Owner> ();
				Team t = null;
				if (o != null) {
					t = o.Team;
				}
				h.TakeDamage (damage, t);

				GameObject effect = PoolingManager.GetInstance ("Hull Collision");
				effect.transform.position = c.point;
				effect.GetComponent<Rigidbody> ().velocity = Rigid.velocity;
			}
		}
	}
	private void OnModuleKilled(Health health)
	{
		ShipModule bridge = GetModuleAt (HexCoordinates.Origin);
		ShipModule module = health.GetComponent<ShipModule> ();
		// With the HULL_INTEGRITY tech, losing a non-bridge module neither breaks off orphans nor
		// rebuilds, and the handler stays attached.
		if (Owner.Team.HasTech ("HULL_INTEGRITY") && module != bridge) {
			return;
		}

		// Remove event hook related to killed module
		health.OnKilled -= OnModuleKilled;

		// Determine which modules are now disconnected from the main ship
		ICollection<ShipModule> breakModules = Shipbuilder.FindOrphans (this);

		// Spawn destruction effect between the killed module and the ship
		GameObject effect = PoolingManager.GetInstance ("Module Destruction");
		ModuleDestruction moduleDestruct = effect.GetComponent<ModuleDestruction>();
		// The effect is placed halfway between the dead module and the ship position.
		Vector3 point = (health.transform.position + Position) / 2;
		moduleDestruct.BreakModules (point, this, breakModules);

		// Check if bridge is dead, in which case this ship should die as well
		if (GetModuleAt (HexCoordinates.Origin) == null) {
			Kill ();
		} else {
			RefreshBuild ();
		}
	}
}

[Serializable]
public class ShipData : PersistentData
{
	public List<ModuleData> moduleData;
}
