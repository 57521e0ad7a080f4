/*
 * Manages building ships from saved data or blueprints on a shared hex grid: existing module
 * objects are removed and destroyed, new ones are made from a prefab factory and placed on the
 * ship, then the ship is rebuilt. It also finds modules cut off from the origin by flood-filling
 * through live modules. Init loads every blueprint from Resources, gives each a weighted cost and
 * sorts them cheapest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// normalizedCost is overwritten by Shipbuilder.Init rather than read from the asset.
/// </summary>
public class ShipBlueprint : ScriptableObject
{
	public string bluePrintName;
	[TextArea (2, 4)]
	public string description;
	public Texture2D shipImage;
	public List<ModuleData> moduleData;

	public List<Technology> techRequirements;
	public int normalizedCost;
}

public class Shipbuilder : Manager<Shipbuilder>
{
	// Prefab Reference
	public ShipGrid shipGrid;
	public Light shipLight;
	public Camera shipCamera;

	// Query Data
	private List<ShipBlueprint> blueprints;

	// Private members
	private PrefabFactory moduleFactory;
	public string bluePrintName = "Blueprint";

	// Getters
	public static PrefabFactory Factory
	{
		get {
			if (Instance.moduleFactory == null) {
				Instance.moduleFactory = Instance.GetComponent<PrefabFactory> ();
			}
			return Instance.moduleFactory;
		}
	}
	public static List<ShipBlueprint> Blueprints {
		get {
			return Instance.blueprints;
		}
	}
	public static bool IsGridActive
	{
		get {
			return Instance.shipGrid.gameObject.activeSelf;
		}
		set {
			Instance.shipGrid.gameObject.SetActive (value);
		}
	}
	public static Vector3 GetModulePosition(HexCoordinates coord, float scale)
	{
		// Throws rather than returning a position for a coordinate outside the grid.
		ShipGridCell c = Instance.shipGrid.GetCell (coord);
		if (c == null) {
			throw new Exception ("Cell coordinates out of range");
		}
		return c.transform.localPosition * scale;
	}

	// Utility
	public static List<ShipModule> GetNeighbors(Ship ship, HexCoordinates coordinates)
	{
		List<ShipModule> modules = new List<ShipModule> ();
		HexCoordinates[] neighbors = Instance.shipGrid.GetNeighbors (coordinates);
		foreach (HexCoordinates coord in neighbors) {
			ShipModule module = ship.GetModuleAt (coord);
			if (module != null) {
				modules.Add (module);
			}
		}
		return modules;
	}
	public static ShipModule GetPrefab(string prefabName)
	{
		return Shipbuilder.Factory.GetPrefab (prefabName).GetComponent<ShipModule> ();
	}
	public static ShipModule BuildModule(Ship ship, string moduleName, HexCoordinates coord)
	{
		ShipModule module = Shipbuilder.Factory.GetInstance (moduleName).GetComponent<ShipModule> ();
		if (module == null) {
			Debug.LogWarning ("Unable to instance '" + moduleName + "'");
		}
		module.name = moduleName;
		ship.AddModule (module, coord);
		return module;
	}
	public static ICollection<ShipModule> FindOrphans(Ship ship)
	{
		List<ShipModule> breakModules = new List<ShipModule> ();
		HashSet<HexCoordinates> checkedCoords = new HashSet<HexCoordinates> ();
		// Starts at the origin and spreads only through coordinates where HasModuleAt is true; any
		// module whose coordinate is never reached counts as an orphan.
		Instance.shipGrid.FloodFill (HexCoordinates.Origin, checkedCoords, ship.HasModuleAt);
		foreach (ShipModule module in ship.Modules) {
			if (!checkedCoords.Contains (module.coordinates)) {
				breakModules.Add (module);
			}
		}
		return breakModules;
	}
	public static void BuildShipFromData(Ship ship, ShipData data)
	{
		// Always taking child 0 works because ReturnModuleInstance detaches the child, which drops
		// childCount each pass.
		while (ship.moduleContainer.childCount > 0) {
			Transform child = ship.moduleContainer.GetChild (0);
			ShipModule module = child.GetComponent<ShipModule> ();
			ship.RemoveModule (module);
			ReturnModuleInstance (module);
		}
		foreach (ModuleData module in data.moduleData) {
			ShipModule shipModule = BuildModule (ship, module.prefabName, new HexCoordinates (module.x, module.y));
			shipModule.LoadFromData (module);
		}
		ship.RefreshBuild ();

	}
	public static void BuildShipFromBlueprint(Ship ship, ShipBlueprint blueprint)
	{
		// The modules are copied into a list first because RemoveModule changes the map that
		// Modules reads from.
		List<ShipModule> removalList = new List<ShipModule> (ship.Modules);
		foreach (ShipModule module in removalList) {
			ship.RemoveModule (module);
			ReturnModuleInstance (module);
		}
		foreach (ModuleData module in blueprint.moduleData) {
			ShipModule shipModule = BuildModule (ship, module.prefabName, new HexCoordinates (module.x, module.y));
			shipModule.LoadFromData (module);
		}
		ship.RefreshBuild ();
		ship.RefreshTotalHealth ();
	}
	public static void ReturnModuleInstance(ShipModule module)
	{
		// Detaching first takes the module out of moduleContainer at once, even while Destroy is
		// deferred.
		module.transform.parent = null;
		// In play mode Destroy waits until the end of the frame; in the editor, outside play mode,
		// only DestroyImmediate can remove the object.
		if (Application.isPlaying) {
			GameObject.Destroy (module.gameObject);
		} else {
			GameObject.DestroyImmediate (module.gameObject);
		}
	}

	// Core functions
	private void Awake()
	{
		moduleFactory = GetComponent<PrefabFactory> ();
	}
	private void Start()
	{
		IsGridActive = false;
	}
	public override void Init()
	{
		// Loads every ShipBlueprint asset under a Blueprints folder in Resources.
		this.blueprints = new List<ShipBlueprint> (Resources.LoadAll<ShipBlueprint> ("Blueprints"));
		foreach (ShipBlueprint blueprint in this.blueprints) {
			// The cost is reset first so calling Init again does not add onto values left from an
			// earlier run.
			blueprint.normalizedCost = 0;
			foreach (ModuleData module in blueprint.moduleData) {
				ShipModule m = GetPrefab (module.prefabName);
				// Titanium counts 1, neutronium 4 and adamantine 8 per unit, and other commodities
				// are ignored; e.g. 10 titanium and 2 adamantine give 10 + 16 = 26.
				foreach (CommodityQuantity cost in m.buildCost) {
					if (cost.commodity == Commodity.TITANIUM) {
						blueprint.normalizedCost += cost.quantity;
					}
					else if (cost.commodity == Commodity.NEUTRONIUM) {
						blueprint.normalizedCost += cost.quantity * 4;
					}
					else if (cost.commodity == Commodity.ADAMANTINE) {
						blueprint.normalizedCost += cost.quantity * 8;
					}
				}
			}
		}
		// Sorted ascending, so Blueprints lists the cheapest first.
		this.blueprints.Sort ((ShipBlueprint x, ShipBlueprint y) => x.normalizedCost.CompareTo(y.normalizedCost));
	}
}
