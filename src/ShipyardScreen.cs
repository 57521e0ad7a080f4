/*
 * Runs the shipyard screen, where the player adds modules to a hex-grid ship and removes them by
 * spending and refunding commodities. Each frame Update finds the grid cell under the mouse, moves
 * the ship light and eases the camera zoom. A click selects the module in that cell, or builds
 * there when the cell is empty and a build selection exists. Building and recycling change the
 * player's resources, refresh the ship and then call Refresh, which redraws the grid and the
 * stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipyardScreen : StationScreen {

	public enum BuildError : int {
		NONE = 0,
		UNCONNECTED = 5,
		SLOT_FULL = 10,
		MAX_SIZE = 15,
		ENGINES_BLOCKED = 20,
		BLOCKS_ENGINES = 21,
		MISSILES_BLOCKED = 30,
		BLOCKS_MISSILES = 31
	}

	[Tooltip("Camera texture displaying the ship grid")]
	public CameraTexture cameraTexture;
	public ShipGrid shipGrid;
	public BlueprintPanel blueprintPanel;
	public BuildErrorMessage errorMessage;
	public ModuleBuildEffect buildEffectPrefab;
	public ModuleRecycleEffect recycleEffectPrefab;
	public Color resourceColor;
	public Color insufficientResourcecolor;
	public Color normalOutline;
	public Color hoverOutline;
	public Color hoverGlow;
	public Color legalBuildFill;

	public ModuleInfoPanel moduleInfo;
	public ModuleSelection moduleSelectionPrefab;
	public RectTransform moduleListContainer;

	public ShipStatDisplay shipStats;

	private Ship _ship;
	private ShipGridCell _mouseCell;
	private ShipModule _selectedShipModule;
	private ShipModule _buildSelection;

	/// <summary>
	/// Setting the ship redraws the grid at once, so a null ship leaves every cell hidden.
	/// </summary>
	public Ship Ship {
		get { return _ship; }
		set {
			_ship = value;
			RefreshGrid ();
		}
	}

	/// <summary>
	/// Acts only on a new value, so picking the same module again does not redraw. Otherwise the
	/// info panel shows the build details and the grid is recomputed for the new placement rules.
	/// </summary>
	public ShipModule BuildSelection {
		get { return _buildSelection; }
		set {
			if (value != _buildSelection) {
				_buildSelection = value;
				moduleInfo.ShowBuildDetails (value);
				RefreshGrid ();
			}
		}
	}

	private ShipModule SelectedShipModule {
		get { return _selectedShipModule; }
		set { _selectedShipModule = value; }
	}

	/// <summary>
	/// The old cell loses its glow and gets its normal outline back only if it is still visible.
	/// The new cell is lit only if it is visible.
	/// </summary>
	private ShipGridCell MouseCell {
		get { return _mouseCell; }
		set {
			if (_mouseCell != value) {
				if (_mouseCell != null) {
					if (_mouseCell.Visible) {
						_mouseCell.Outline = normalOutline;
					}
					_mouseCell.Glow = Color.clear;

				}
				if (value != null) {
					if (value.Visible) {
						value.Outline = hoverOutline;
						value.Glow = hoverGlow;
					}
				}
				_mouseCell = value;
			}
		}
	}

	/// <summary>
	/// Every click replaces the selected module with the one in the clicked cell, which is null for
	/// an empty cell. A successful TryBuildModule sets SelectedShipModule to the new module, so the
	/// second check then opens its details.
	/// </summary>
	public void OnClick() {
		if (MouseCell == null) {
			return;
		}
		SelectedShipModule = Ship.GetModuleAt (MouseCell.Coordinates);
		if (SelectedShipModule == null && BuildSelection != null) {
			TryBuildModule (MouseCell.Coordinates);
		}
		if (SelectedShipModule != null) {
			moduleInfo.ShowInstanceDetails (SelectedShipModule);
		}
	}

	/// <summary>
	/// Clears the build selection before Refresh, so the grid is first drawn with no placement
	/// cells.
	/// </summary>
	public override void Open ()
	{
		base.Open ();
		RefreshModuleList ();
		moduleInfo.ShowDefault ();
		BuildSelection = null;
		Refresh ();
	}

	/// <summary>
	/// Adds the player's stock to the build cost of every module on the player's ship. Seeding
	/// every Commodity value first keeps the += from hitting a missing key. For example, 10 in
	/// stock plus two fitted modules costing 4 each gives 18.
	/// </summary>
	public Dictionary<Commodity, int> GetPlayerTotalResources() {
		Dictionary<Commodity, int> totalResources = new Dictionary<Commodity, int> ();
		foreach (Commodity commodity in System.Enum.GetValues(typeof(Commodity))) {
			totalResources [commodity] = Player.GetResourceQty (commodity);
		}
		foreach (ShipModule module in Player.PlayerShip.Modules) {
			foreach (CommodityQuantity costItem in module.buildCost) {
				totalResources [costItem.commodity] += costItem.quantity;
			}
		}
		return totalResources;
	}

	public bool PlayerHasBuildResources(ShipModule module) {
		foreach (CommodityQuantity costItem in module.buildCost) {
			if (Player.GetResourceQty (costItem.commodity) < costItem.quantity) {
				return false;
			}
		}
		return true;
	}

	public void OpenBlueprints() {
		blueprintPanel.Open ();
	}

	/// <summary>
	/// Refunds every current module before charging for the blueprint, so the old ship's value
	/// counts toward the new one.
	/// </summary>
	public void BuildBlueprint(ShipBlueprint blueprint) {
		foreach (ShipModule module in Ship.Modules) {
			RecoverResources (module);
		}
		foreach (ModuleData module in blueprint.moduleData) {
			ShipModule prefab = Shipbuilder.GetPrefab (module.prefabName);
			foreach (CommodityQuantity quantity in prefab.buildCost) {
				Player.SetResourceQty (quantity.commodity, Player.GetResourceQty(quantity.commodity) - quantity.quantity);
			}
		}
		Shipbuilder.BuildShipFromBlueprint (Ship, blueprint);
		Refresh ();
	}

	/// <summary>
	/// A need of 5 with 2 in stock gives an entry of 3. An empty list means the module is
	/// affordable.
	/// </summary>
	private List<CommodityQuantity> MissingResources(ShipModule module) {
		List<CommodityQuantity> missing = new List<CommodityQuantity> ();
		foreach (CommodityQuantity buildReq in module.buildCost) {
			if (Player.GetResourceQty (buildReq.commodity) < buildReq.quantity) {
				CommodityQuantity missingQty;
				missingQty = new CommodityQuantity ();
				missingQty.commodity = buildReq.commodity;
				missingQty.quantity = buildReq.quantity - Player.GetResourceQty (buildReq.commodity);
				missing.Add (missingQty);
			}
		}
		return missing;
	}

	private void Update() {
		// When several hits carry a ShipGridCell, the last one in the array wins.
		RaycastHit[] hits = cameraTexture.MouseTargets;
		ShipGridCell top = null;
		foreach (RaycastHit hit in hits) {
			ShipGridCell cell = hit.collider.GetComponent<ShipGridCell> ();
			if (cell != null)
				top = cell;
		}
		MouseCell = top;

		Vector3 mouse = cameraTexture.MousePosition;
		Vector3 lightPosition = cameraTexture.sourceCamera.ViewportToWorldPoint (mouse);
		lightPosition.y = 3;
		Manager<Shipbuilder>.Instance.shipLight.transform.position = lightPosition;

		UpdateCamera ();
		if (Input.GetKeyDown (KeyCode.Delete)) {
			if (SelectedShipModule != null) {
				RecycleModule (SelectedShipModule);
			}
		}
		// Rotation in steps of 60 with the bracket keys is available only in debug builds.
		if (Debug.isDebugBuild) {
			if (Input.GetKeyDown (KeyCode.LeftBracket)) {
				if (SelectedShipModule != null) {
					SelectedShipModule.Rotation -= 60;
				}
			}
			if (Input.GetKeyDown (KeyCode.RightBracket)) {
				if (SelectedShipModule != null) {
					SelectedShipModule.Rotation += 60;
				}
			}
		}
	}

	private void Refresh() {
		RefreshGrid ();
		shipStats.Refresh ();
		Dictionary<Commodity, int> buildCost = new Dictionary<Commodity, int> ();
		foreach (ShipModule module in Ship.Modules) {
			foreach (CommodityQuantity costItem in module.buildCost) {
				if (!buildCost.ContainsKey (costItem.commodity)) {
					buildCost [costItem.commodity] = 0;
				}
				buildCost [costItem.commodity] += costItem.quantity;
			}
		}
	}

	/// <summary>
	/// The first failing check is returned. An occupied cell fails even with the _DEV_CHEAT tech,
	/// and that tech skips every later check. Modules with the same axialX share a column. A new
	/// engine fails if any module in its column has a smaller axialY, and a new missile fails if
	/// any has a larger one. With an existing engine at (0,2), building at (0,1) gives
	/// BLOCKS_ENGINES.
	/// </summary>
	private BuildError CanBuildAt(ShipModule module, HexCoordinates coord) {
		if (Ship.HasModuleAt (coord)) {
			return BuildError.SLOT_FULL;
		}
	
		if (Player.Team.HasTech ("_DEV_CHEAT")) {
			return BuildError.NONE;
		}

		// With 8 modules and a limit of 8, the ship cannot grow.
		if (Ship.Modules.Count >= Ship.Stats.GetStatValue(Stat.MAX_SHIP_SIZE)) {
			return BuildError.MAX_SIZE;
		}

		if (module is EngineModule) {
			foreach (ShipModule shipModule in Ship.Modules) {
				if (shipModule.coordinates.axialX == coord.axialX) {
					if (shipModule.coordinates.axialY < coord.axialY) {
						return BuildError.ENGINES_BLOCKED;
					}
				}
			}
		}
		if (module is MissileModule) {
			foreach (ShipModule shipModule in Ship.Modules) {
				if (shipModule.coordinates.axialX == coord.axialX) {
					if (shipModule.coordinates.axialY > coord.axialY) {
						return BuildError.MISSILES_BLOCKED;
					}
				}
			}
		}

		foreach (ShipModule shipModule in Ship.Modules) {
			if (shipModule is EngineModule) {
				if (coord.axialX == shipModule.coordinates.axialX) {
					if (coord.axialY < shipModule.coordinates.axialY) {
						return BuildError.BLOCKS_ENGINES;
					}
				}
			}
			if (shipModule is MissileModule) {
				if (coord.axialX == shipModule.coordinates.axialX) {
					if (coord.axialY > shipModule.coordinates.axialY) {
						return BuildError.BLOCKS_MISSILES;
					}
				} 
			}
		}

		return BuildError.NONE;
	}

	/// <summary>
	/// An occupied cell or a missing selection returns silently. A cell with no neighboring module
	/// is refused unless the team has _DEV_CHEAT. Resources are checked next and placement rules
	/// after that, and resources are charged only after the module is built.
	/// </summary>
	private void TryBuildModule(HexCoordinates coord) {
		if (Ship.GetModuleAt (coord) != null) {
			return;
		}
		if (BuildSelection == null) {
			return;
		}

		List<ShipModule> neighbors = Shipbuilder.GetNeighbors (Ship, coord);
		if (neighbors.Count == 0) {
			if (!Player.Team.HasTech ("_DEV_CHEAT")) {
				return;
			}
		}

		List<CommodityQuantity> missing = MissingResources (BuildSelection);
		if (missing.Count > 0) {
			// Names at most the first two missing commodities.
			string message = "Need more " + UIManager.GetCommodityName (missing [0].commodity);
			if (missing.Count > 1) {
				message += " and " + UIManager.GetCommodityName (missing [1].commodity);
			}
			errorMessage.ShowError (message, 2);
		} else {

			BuildError error = CanBuildAt (BuildSelection, coord);

			if (error == BuildError.MAX_SIZE) {
				errorMessage.ShowError ("Current max ship size is " + Ship.Stats.GetStatValue(Stat.MAX_SHIP_SIZE), 2.5f);
			} else if (error == BuildError.ENGINES_BLOCKED) {
				errorMessage.ShowError ("Engines must be behind all other modules", 2.5f);
			} else if (error == BuildError.BLOCKS_ENGINES) {
				errorMessage.ShowError ("Modules cannot be placed behind engines", 2.5f);
			} else if (error == BuildError.MISSILES_BLOCKED) {
				errorMessage.ShowError ("Missiles must be placed in front of all other modules", 2.5f);
			} else if (error == BuildError.BLOCKS_MISSILES) {
				errorMessage.ShowError ("Modules cannot be placed in front of missiles", 2.5f);
			}

			// SLOT_FULL and UNCONNECTED show no message but still stop the build.
			if (error != BuildError.NONE) {
				return;
			}

			ShipModule module = Shipbuilder.BuildModule (Ship, BuildSelection.name, MouseCell.Coordinates);
			ModuleBuildEffect effect = Instantiate (buildEffectPrefab);
			effect.buildTarget = shipGrid.GetCell (coord);
			effect.moduleInstance = module;
			foreach (CommodityQuantity quantity in BuildSelection.buildCost) {
				Player.SetResourceQty (quantity.commodity, Player.GetResourceQty(quantity.commodity) - quantity.quantity);
			}

			SelectedShipModule = module;
			Ship.RefreshBuild ();
			Ship.RefreshTotalHealth ();
			Refresh ();
		}
	}

	/// <summary>
	/// The bridge can be recycled only with _DEV_CHEAT, and a module already marked removed is
	/// ignored. Every module that Shipbuilder.FindOrphans returns afterwards is also removed and
	/// refunded. Their effects are staggered, starting at 0.2 and then 0.4.
	/// </summary>
	public void RecycleModule(ShipModule module) {
		if (module is CommandModule) {
			if (!Player.Team.HasTech ("_DEV_CHEAT")) {
				errorMessage.ShowError ("Bridge cannot be recycled", 3);
				return;
			}
		}
		if (module.removed) {
			return;
		}
		Debug.Log ("Removing " + SelectedShipModule);
		Ship.RemoveModule (SelectedShipModule);
		ModuleRecycleEffect effect = Instantiate (recycleEffectPrefab);
		effect.moduleInstance = SelectedShipModule;
		RecoverResources (SelectedShipModule);
		ICollection<ShipModule> orphans = Shipbuilder.FindOrphans (Ship);
		float delay = 0;
		foreach (ShipModule orphan in orphans) {
			delay += .2f;
			Ship.RemoveModule (orphan);
			RecoverResources (orphan);
			effect = Instantiate (recycleEffectPrefab);
			effect.moduleInstance = orphan;
			effect.startDelay = delay;
		}
		Ship.RefreshBuild ();
		Ship.RefreshTotalHealth ();
		Refresh ();
	}

	/// <summary>
	/// Refunds the full build cost, the same amount that building charged.
	/// </summary>
	private void RecoverResources(ShipModule module) {
		foreach (CommodityQuantity cost in module.buildCost) {
			int playerResources = Player.GetResourceQty (cost.commodity);
			playerResources += cost.quantity;
			Player.SetResourceQty (cost.commodity, playerResources);
		}
	}

	/// <summary>
	/// Targets the ship radius plus 1.5, never less than 6, so a radius of 7 targets 8.5. In a
	/// 0.016 s frame each step closes about 3% of the gap. Unscaled time keeps it moving when
	/// Time.timeScale is 0.
	/// </summary>
	private void UpdateCamera() {
		if (Ship == null) {
			return;
		}
		float size = Ship.Radius + 1.5f;
		if (size < 6f) {
			size = 6f;
		}

		Manager<Shipbuilder>.Instance.shipCamera.orthographicSize = Mathf.Lerp (
			Manager<Shipbuilder>.Instance.shipCamera.orthographicSize, size, Time.unscaledDeltaTime * 2
		);
	}

	/// <summary>
	/// Adds one selector for each factory prefab whose tech prerequisite is absent or already held
	/// by the team. SetParent with false keeps the prefab's local layout inside the container.
	/// </summary>
	private void RefreshModuleList() {
		foreach (Transform child in moduleListContainer) {
			Destroy (child.gameObject);
		}
		foreach (GameObject prefab in Shipbuilder.Factory.prefabs) {
			ShipModule module = prefab.GetComponent<ShipModule> ();
			if (module.techPrerequisite != null) {
				if (!Player.Team.HasTech (module.techPrerequisite.name)) {
					continue;
				}
			}
			ModuleSelection selector = Instantiate (moduleSelectionPrefab);
			selector.transform.SetParent (moduleListContainer, false);
			selector.Module = module;
			selector.shipyard = this;
		}
	}

	/// <summary>
	/// Shows only neighbors of existing modules that pass CanBuildAt. Occupied neighbors fail with
	/// SLOT_FULL, and with no build selection nothing is shown.
	/// </summary>
	private void RefreshGrid() {
		foreach (ShipGridCell cell in shipGrid.AllCells) {
			cell.Outline = Color.clear;
			cell.Glow = Color.clear;
			cell.Fill = Color.clear;
			cell.Visible = false;
		}
		if (Ship == null) {
			return;
		}
		foreach (ShipModule module in Ship.Modules) {
			HexCoordinates[] neighbors = shipGrid.GetNeighbors (module.coordinates);
			foreach (HexCoordinates coordinates in neighbors) {
				ShipGridCell cell = shipGrid.GetCell (coordinates);
				if (BuildSelection != null) {
					if (CanBuildAt (BuildSelection, coordinates) == BuildError.NONE) {
						cell.Visible = true;
						cell.Outline = normalOutline;
					}
				}
			}
		}
	}
}
