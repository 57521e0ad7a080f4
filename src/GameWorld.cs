/*
 * Keeps a three-by-three window of sectors loaded around the player and places them so the
 * player's sector sits at the world origin. Each frame, OrderedUpdate prunes dead objects, then
 * rebuilds the player's coordinates from the ship position. Assigning PlayerCoordinates with a new
 * sector id shifts transients and loads, activates or tears down sectors. Persistent objects enter
 * persistentLookup and the active sets through RegisterPersistent or ActivateSector.
 * DeactivateSector saves a sector into GameData before destroying it, and LoadSector later
 * rebuilds it from that data or from the default prefab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manages the many sectors that make up the universe
/// </summary>
public class GameWorld : Manager<GameWorld> {

    /// <summary>
    /// Instantiated by LoadSector for any sector id that has no SectorData in GameData.
    /// </summary>
    public GameSector defaultSectorPrefab;

    // generates a new universe on load, using these parameters
    private UniverseGenerator _generator;
    public int seed = 1;
    /// <summary>
    /// Both counts are refreshed from the active sets on each OrderedUpdate, after pruning.
    /// </summary>
    public int shipCount = 0;
    public int persistentCount = 0;

    /// <summary>
    /// Filled in Init from the prefabs under Resources/Sectors, keyed by asset name.
    /// </summary>
    private Dictionary<string, GameSector> sectorPrefabLookUp = new Dictionary<string, GameSector>();
    // holds all objects that need to exist across space, keyed by persistent id
    private Dictionary<string, PersistentObject> persistentLookup = new Dictionary<string, PersistentObject>();
    // the persistent objects on the world that are currently active
    private HashSet<PersistentObject> activePersistents = new HashSet<PersistentObject>();
    /// <summary>
    /// Holds the Ship members of activePersistents, kept in step by RegisterPersistent,
    /// ActivateSector, DeactivateSector and the pruning in OrderedUpdate.
    /// </summary>
    private HashSet<Ship> activeShips = new HashSet<Ship>();
    /// <summary>
    /// Only sectors inside the current three-by-three window remain here; DeactivateSector removes
    /// the others and destroys them.
    /// </summary>
    private Dictionary<string, GameSector> sectorLookup = new Dictionary<string, GameSector>();
    /// <summary>
    /// While this set is non-empty, ActivateRelevantSectors returns without changing anything, and
    /// LoadSector ignores any id it contains.
    /// </summary>
    private HashSet<string> pendingSectorLoads = new HashSet<string>();

    private SuperCoordinates _playerCoordinates = new SuperCoordinates();
    public static SuperCoordinates PlayerCoordinates {
        get {
            return Instance._playerCoordinates;
        }
        // The stored value is assigned last, so RepositionTransients and ActivateRelevantSectors
        // both run while _playerCoordinates still holds the old sector. On the first assignment
        // after ClearWorld the old value is null, so nothing is shifted but sectors are still
        // activated.
        set {
            string lastSectorId = null;
            if (Instance._playerCoordinates != null) lastSectorId = Instance._playerCoordinates.GetSectorId();
            string newSectorId = value.GetSectorId();
            if (lastSectorId != newSectorId) {
                // sector change!
                if (Instance._playerCoordinates != null) {
                    // Example: leaving sector x 0 for sector x 1 gives offsetX -4000, matching the
                    // sector spacing used in PositionSectorsRelative.
                    float offsetX = (Instance._playerCoordinates.uX - value.uX) * SuperCoordinates.SECTOR_SIZE;
                    float offsetZ = (Instance._playerCoordinates.uZ - value.uZ) * SuperCoordinates.SECTOR_SIZE;
                    Instance.RepositionTransients(new Vector3(offsetX, 0, offsetZ));
                }
                Instance.ActivateRelevantSectors(value);
            }
            Instance._playerCoordinates = value;
        }
    }

    /// <summary>
    /// Returns null when there are no coordinates yet or the player's sector has not been
    /// registered in sectorLookup.
    /// </summary>
    public static GameSector PlayerSector {
        get {
            if (Instance._playerCoordinates == null) return null;
            if (!Instance.sectorLookup.ContainsKey(Instance._playerCoordinates.GetSectorId())) return null;
            return Instance.sectorLookup[Instance._playerCoordinates.GetSectorId()];
        }
    } 

    /// <summary>
    /// Exposes the live set, so callers see the removals made by pruning and sector deactivation.
    /// </summary>
    public static ICollection<PersistentObject> ActivePersistents {
        get {
            return Instance.activePersistents;
        }
    }

    public static ICollection<Ship> ActiveShips {
        get {
            return Instance.activeShips;
        }
    }

	/// <summary>
	/// Searches only registered objects; DeactivateSector removes the entries of unloaded sectors,
	/// so their ids return null here.
	/// </summary>
	public static PersistentObject GetPersistent(string id) {
        if (Instance.persistentLookup.ContainsKey(id)) {
            return Instance.persistentLookup[id];
        } else {
            Debug.Log($"{id} not found in lookup");
            return null;
        }
	}

    /// <summary>
    /// Creates a new PersistentObject from given data, if previously unloaded.
    /// If was already loaded, returns that instead
    /// </summary>
    /// <param name="data">data from save file or level data</param>
    /// <returns>the persistent object created or found</returns>
    public static PersistentObject LoadPersistent(PersistentData data) {
        if (data == null) {
            Debug.LogError("No data");
            return null;
        }
        // A new prefab instance is made on every call; LoadFromData then fills it, and
        // RegisterPersistent overwrites any lookup entry that has the same id.
        var po = PersistentFactory.GetPrefabInstance(data.prefabName);
        if (po == null) {
            Debug.LogWarning("Unable to find prefab '" + data.prefabName + "'");
            return null;
        }
        po.LoadFromData(data);
        RegisterPersistent(po);
        return po;
    }

    /// <summary>
    /// Performs all PersistentObject initialization steps
    /// </summary>
    public static PersistentObject SpawnPersistent(string prefabName, GameSector sector) {
        // ------ creation
        var po = PersistentFactory.GetPrefabInstance(prefabName);
        // Parenting to the sector lets ActivateSector, DeactivateSector and ValidateWorld find the
        // object, since they walk sector children.
        po.transform.parent = sector.transform;
        // ------ registration
        po.AutoGenerateId();
        // RegisterPersistent needs the id set first, because the id is the lookup key.
        RegisterPersistent(po);
        // ------ ok
        return po;
    }

    /// <summary>
    /// A loaded object gets its flag set directly; otherwise the permanent record in GameData is
    /// updated, if one exists. The map is told in both cases.
    /// </summary>
    public static void MarkDiscovered(string persistentId) {
        if (Instance.persistentLookup.ContainsKey(persistentId)) {
            Instance.persistentLookup[persistentId].HasPlayerDiscovered = true;
        } else {
            PersistentData permData = GameManager.GameData.GetPermanent(persistentId);
            if (permData != null) permData.playerDiscovered = true;
        }
        MapManager.MarkDiscovered(persistentId);
    }

    public static UniverseGenerator UniverseGenerator {
        get {
            if (Instance._generator == null) {
                // Fetched lazily from the same GameObject and cached in _generator.
                Instance._generator = Instance.GetComponent<UniverseGenerator>();
            }
            return Instance._generator;
        }
    }

    public static void SaveSectors(GameData gameData) {
        // Covers only the sectors still loaded; DeactivateSector has already written unloaded
        // sectors into GameData.
        foreach (var kvp in Instance.sectorLookup) {
            var sectorData = kvp.Value.GetSaveData();
            gameData.SetSectorData(sectorData);
        }
    }

    /// <summary>
    /// Tear down the game world, as if a new game had been loaded.
    /// </summary>
    public static void ClearWorld() {
        // remove all of the old sectors
        foreach (var kvp in Instance.sectorLookup) {
            kvp.Value.ClearSector();
            // SetActive(false) hides the sector at once, because Unity's Destroy takes effect only
            // at the end of the frame.
            kvp.Value.gameObject.SetActive(false);
            Destroy(kvp.Value.gameObject);
        }
        Instance.sectorLookup.Clear();
        Instance.persistentLookup.Clear();
        Instance.activeShips.Clear();
        // With the coordinates null, OrderedUpdate skips position tracking, and the next
        // assignment counts as a sector change.
        Instance._playerCoordinates = null;
    }

    /*
     * Check that all of our PersistentObjects have unique persistentIds
     */
    public static void ValidateWorld() {
        // One set for the whole world, so duplicate ids are caught across different sectors.
        HashSet<string> idSet = new HashSet<string>();
        // Walks the hierarchy under this object rather than sectorLookup.
        foreach (Transform sectorTfm in Instance.transform) {
            GameSector sector = sectorTfm.GetComponent<GameSector>();
            if (sector == null) {
                Debug.LogWarning("Expected child of world to be sector");
                continue;
            }
            var sectorId = sector.sectorId;
            foreach (Transform childTfm in sector.transform) {
                PersistentObject persistent = childTfm.GetComponent<PersistentObject>();
                bool didChange = false;
                if (persistent == null) {
                    Debug.LogWarning("GameWorld object missing PersistentObject");
                    continue;
                }
                // debug override
                if (persistent.persistentId.Contains("sector_")) {
                    // check if sector name is correct still
                    int firstSectorChar = persistent.persistentId.IndexOf("sector_");
                    // Example: for "sector_0_1_2::rock", firstSectorChar is 0 and "::" is at 12,
                    // giving "sector_0_1_2". With no "::" after it, IndexOf returns -1 and
                    // Substring throws ArgumentOutOfRangeException.
                    int firstSeparator = persistent.persistentId.IndexOf("::", firstSectorChar);
                    var currentSectorId = persistent.persistentId.Substring(firstSectorChar, firstSeparator - firstSectorChar);
                    if (currentSectorId != sectorId) {
                        Debug.LogWarning("Persistent ID contains 'sector_' but doesn't match actual sector, clearing: " + persistent.persistentId);
                        // The emptied id is regenerated from the real sector id by the next check.
                        persistent.persistentId = ""; 
                    }
                }
                if (string.IsNullOrEmpty(persistent.persistentId)) {
                    persistent.persistentId = PersistentObject.GenerateID(sectorId, persistent.prefabName);
                    didChange = true;
                }
                // The first object keeps a shared id, and each later one is given a new id.
                if (idSet.Contains(persistent.persistentId)) {
                    Debug.LogWarning("Duplicate persistent id: '" + persistent.persistentId + "', changing");
                    persistent.AutoGenerateId();
                    didChange = true;
                }
                idSet.Add(persistent.persistentId);
                if (didChange) {
                }
            }
        }
        Debug.Log("Done checking ids, " + idSet.Count +  " total");
    }


    #region Persistent functions
    // Call after instantiation & id generation
    private static void RegisterPersistent(PersistentObject po) {
        // ------ checks
        if (string.IsNullOrEmpty(po.persistentId)) {
            // Ensures the lookup key exists before the object is stored under it.
            po.AutoGenerateId();
        }
        // A different object with the same id is only logged; the assignment below replaces it in
        // the lookup.
        if (Instance.persistentLookup.ContainsKey(po.persistentId)) {
            if (Instance.persistentLookup[po.persistentId] != po) {
                Debug.Log("Replacing PersistentObject with another of same id: " + po.persistentId);
            }

        }
        // ------ activity
        if (po is Ship) Instance.activeShips.Add((Ship)po);
        // These are HashSets, so registering the same object again adds nothing.
        Instance.activePersistents.Add(po);
        // ------ registration
        Instance.persistentLookup[po.persistentId] = po;
        po.IsRegistered = true;
    }

    #endregion

    // generate the universe for this session!
    public override void Init() {
        // Resources.LoadAll reads from a "Sectors" folder under a Resources directory.
        GameSector[] sectorPrefabs = Resources.LoadAll<GameSector>("Sectors");
        sectorPrefabLookUp = new Dictionary<string, GameSector>();
        foreach (GameSector sectorPrefab in sectorPrefabs) {
            sectorPrefabLookUp[sectorPrefab.name] = sectorPrefab;
        }
        // remove everything the world contains
        foreach (Transform child in transform) {
            // Deactivating first hides each child at once, since Destroy is deferred to the end of
            // the frame.
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
    }

    public void OrderedUpdate() {
        // prune our collections
        activePersistents.RemoveWhere((item) => item == null || !item.IsAlive);
        // Pruning runs in every context; position tracking below runs only IN_GAME.
        activeShips.RemoveWhere((item) => item == null || !item.IsAlive);
        shipCount = activeShips.Count;
        persistentCount = activePersistents.Count;
        if (GameManager.Context != GameManager.GameContext.IN_GAME) return;

        if (_playerCoordinates != null) {
            // Uses a new object instead of editing _playerCoordinates, so the setter can compare
            // the old sector id with the new one.
            SuperCoordinates newCoords = new SuperCoordinates(_playerCoordinates);
            newCoords.localX = Player.PlayerPosition.x;
            newCoords.localZ = Player.PlayerPosition.z;
            // Once the ship leaves its sector, Normalized moves the coordinates into the
            // neighbouring sector and the ship is placed at the new local position, keeping it
            // near the origin.
            if (newCoords.OutOfSector) {
                newCoords = SuperCoordinates.Normalized(newCoords);
                Player.PlayerShip.transform.position = new Vector3(newCoords.localX, 0, newCoords.localZ);
            }
            // Going through the setter runs the sector-change handling when the sector id differs.
            PlayerCoordinates = newCoords;
            // Runs every frame, so the active sectors stay offset from the player's current
            // sector.
            PositionSectorsRelative(newCoords);
        }
    }

    /// <summary>
    /// Loads sectors on the borders of the central sector, alters active objects
    /// </summary>
    private void ActivateRelevantSectors(SuperCoordinates center) {
        if (pendingSectorLoads.Count > 0) {
            Debug.LogWarning("Sector loads still pending!");
            return;
        }
        HashSet<string> activeSectors = new HashSet<string>();
        // Example: a center of uX 5, uZ 2 makes x run from 4 to 6 and z from 1 to 3, giving nine
        // ids such as "sector_<universe>_4_1".
        for (int z = center.uZ - 1; z <= center.uZ + 1; z++) {
            for (int x = center.uX - 1; x <= center.uX + 1; x++) {
                string id = "sector_" + center.universe + "_" + x + "_" + z;
                activeSectors.Add(id);
                // check if in memory
                if (!sectorLookup.ContainsKey(id)) {
                    // LoadSector registers the new sector, and RegisterSector activates it.
                    LoadSector(id);
                } else {
                    ActivateSector(sectorLookup[id]);
                }
            }
        }
        // deactivate sectors we no longer need
        var toRemove = new List<GameSector>();
        // Sectors are collected first because DeactivateSector removes entries from sectorLookup,
        // and a Dictionary cannot be changed while it is being enumerated.
        foreach (var kvp in sectorLookup) {
            if (!activeSectors.Contains(kvp.Key)) {
                toRemove.Add(kvp.Value);
            }
        }
        foreach (var sector in toRemove) {
            DeactivateSector(sector);
        }

    }

    /// <summary>
    /// Only direct children of the transients holder are moved, and only on x and z.
    /// </summary>
    private void RepositionTransients(Vector3 delta) {
        Transform transientHolder = Manager<GameManager>.Instance.transients;
        foreach (Transform t in transientHolder) {
            t.position = new Vector3(t.transform.position.x + delta.x, t.transform.position.y, t.transform.position.z + delta.z);
        }
    }

    /// <summary>
    /// Adds children to the active sets but not to persistentLookup; that is done by
    /// RegisterPersistent.
    /// </summary>
    private void ActivateSector(GameSector sector) {
        foreach (Transform child in sector.transform) {
            var persistent = child.GetComponent<PersistentObject>();
            // Because the sets are HashSets, activating an already-active sector again leaves them
            // unchanged.
            activePersistents.Add(persistent);
            if (persistent is Ship) activeShips.Add(persistent as Ship);
        }
        sector.gameObject.SetActive(true);
    }

    /// <summary>
    /// The save runs before the children are unregistered and destroyed, so the sector's current
    /// state goes into GameData.
    /// </summary>
    private void DeactivateSector(GameSector sector) {
        // save non-lite sector first
        GameManager.GameData.SetSectorData(sector.GetSaveData());

        // remove persistent objects, deactivate sector
        foreach (Transform child in sector.transform) {   
            var persistent = child.GetComponent<PersistentObject>();
            activePersistents.Remove(persistent);
            if (persistent is Ship) activeShips.Remove(persistent as Ship);
            // Remove returns false when the id is absent, which is only logged.
            if (!persistentLookup.Remove(persistent.persistentId)) {
                Debug.LogWarning("Failed to remove " + persistent.persistentId);
            }
        }
        // Once the sector is dropped, coming back to it goes through LoadSector and the saved
        // data.
        sectorLookup.Remove(sector.sectorId);
        Destroy(sector.gameObject);
    }

    private void LoadSector(string sectorId) {
        if (pendingSectorLoads.Contains(sectorId)) {
            Debug.LogWarning("Already waiting on load of '" + sectorId + "'");
            return; // don't spam loads
        }
        // Saved data takes priority, and the default prefab is used only when none exists.
        SectorData sectorData = GameManager.GameData.GetSectorData(sectorId);
        if (sectorData != null) {
            GameObject sectorObj = new GameObject();
            GameSector sector = sectorObj.AddComponent<GameSector>();
            sector.gameObject.name = sectorData.sectorPrefab;
            sector.LoadFromData(sectorData);
            sector.gameObject.SetActive(true);
            RegisterSector(sector);
        } else {
            // instantiate default sector, if there's no save data
            var sector = Instantiate(defaultSectorPrefab);
            // sectorId must be set before RegisterSector, since it is the sectorLookup key.
            sector.sectorId = sectorId;
            sector.gameObject.name = defaultSectorPrefab.name;
            RegisterSector(sector);
        }
    }

    private void PositionSectorsRelative(SuperCoordinates coord) {
        foreach (var kvp in sectorLookup) {
            if (kvp.Value.gameObject.activeSelf) {
                // Example: a sector at uX 6 with the player at uX 5 gives dx 1, so the sector sits
                // at x = SECTOR_SIZE and the player's sector at 0.
                int dx = kvp.Value.SuperCoordinates.uX - coord.uX;
                int dz = kvp.Value.SuperCoordinates.uZ - coord.uZ;
                Vector3 newPos = Vector3.zero;
                newPos.x += dx * SuperCoordinates.SECTOR_SIZE;
                newPos.z += dz * SuperCoordinates.SECTOR_SIZE;
                kvp.Value.gameObject.transform.position = newPos;
            }
        }
    }

    private void RegisterSector(GameSector sector) {
        if (sector == null) {
            Debug.LogWarning("Can't register null sector");
            return;
        }
        sectorLookup[sector.sectorId] = sector;
        // Parenting under the world lets ValidateWorld and Init find the sector among its
        // children.
        sector.transform.parent = transform;
        ActivateSector(sector);
    }
}
