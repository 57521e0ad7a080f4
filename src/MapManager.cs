/*
 * Keeps one map icon per persistentId in a static lookup. LoadFromGameData rebuilds icons from
 * saved sectors in the player's universe. RegisterPersistent later binds spawned objects to those
 * icons by id, or creates new ones. Update computes the shared zoom scale that icons read through
 * MapScale. Init clears the lookup and destroys existing icons.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapManager : Manager<MapManager>
{
    public MapIcon playerShipIcon;
    public Transform mapContainer;
    public NexusSelection nexusSelection;
    public CameraTexture mapCameraTexture;
    public CameraController cameraController;

    /// <summary>
    /// Static and keyed by persistentId; every entry's icon is parented under mapContainer, and
    /// Init clears it.
    /// </summary>
    static Dictionary<string, MapIcon> mapLookup = new Dictionary<string, MapIcon>();

    static float cachedScale;
    public static bool IsMapMode
    {
        get => Instance.cameraController.IsMapMode;
        set { Instance.cameraController.IsMapMode = value; }
    }

    /// <summary>
    /// An icon already stored under the id is reused and rebound, so a saved-data icon turns live
    /// when its object spawns. Otherwise the player ship gets playerShipIcon and other objects get
    /// their mapIconPrefab; with neither, it returns null and registers nothing.
    /// </summary>
    public static MapIcon RegisterPersistent(PersistentObject po)
    {
        MapIcon mapIcon = null;

        if (mapLookup.ContainsKey(po.persistentId))
        {
            mapIcon = mapLookup[po.persistentId];
            mapIcon.Persistent = po;
        }
        else
        {
            if (po == Player.PlayerShip && Instance.playerShipIcon != null)
            {
                mapIcon = Instantiate(Instance.playerShipIcon);
            }
            else if (po.mapIconPrefab != null)
            {
                mapIcon = Instantiate(po.mapIconPrefab);
            }
            

            if (mapIcon != null)
            {
                mapIcon.transform.parent = Manager<MapManager>.Instance.mapContainer;

                mapIcon.Persistent = po;

                mapLookup[po.persistentId] = mapIcon;
            }
        }

        return mapIcon;
    }

    /// <summary>
    /// Setting null also clears the selection highlight; a non-null value leaves the highlight
    /// alone.
    /// </summary>
    public static NexusNavigator CurrentNexus
    {
        get
        {
            return Instance._currentNexus;
        }
        set
        {
            Instance._currentNexus = value;
            if (value == null)
            {
                Instance.nexusSelection.Selection = null;
            }
        }
    }

    NexusNavigator _currentNexus;

    /// <summary>
    /// Write-only; null hides the highlight.
    /// </summary>
    public static MapIcon NavigatorTarget
    {
        set { Instance.nexusSelection.Selection = value; }
    }

    /// <summary>
    /// Returns the value from the last MapManager.Update.
    /// </summary>
    public static float MapScale
    {
        get
        {
            return cachedScale;
        }

    }

    public static float MapElevation
    {
        get
        {
            if (Player.Instance.cameraController != null)
                return Player.Instance.cameraController.Elevation;
            return 0f;

        }

    }

    /// <summary>
    /// Resets first, which destroys all previous icons. Sectors outside the player's universe are
    /// skipped, prefabs that fail to resolve are logged and skipped, and prefabs without a
    /// mapIconPrefab get no icon.
    /// </summary>
    public static void LoadFromGameData(GameData gameData)
    {
        Reset();

        string playerUniverse = gameData.playerData.playerCoordinates.universe;


        foreach (var sectorData in gameData.sectors)
        {
            SuperCoordinates sectorCoord = SuperCoordinates.FromSectorId(sectorData.sectorId);

            if (sectorCoord.universe != playerUniverse)
               continue;

            foreach (var persistentData in sectorData.persistents)
            {
                PersistentObject po = PersistentFactory.GetPrefab(persistentData.prefabName);

                if (po == null)
                {
                    Debug.LogWarning("Failed to get prefab: " + persistentData.prefabName);
                    continue;
                }

                if (po.mapIconPrefab != null)
                {
                    MapIcon mapIcon = Instantiate(po.mapIconPrefab);
                    mapIcon.LoadFromData(sectorCoord, persistentData, po);
                    mapIcon.transform.parent = Manager<MapManager>.Instance.mapContainer;

                    // On a duplicate, the lookup entry is overwritten, while the earlier icon
                    // remains in the container.
                    if (mapLookup.ContainsKey(persistentData.persistentId))
                        Debug.LogWarning("Duplicate map icon in lookup: " + persistentData.persistentId);

                    mapLookup[persistentData.persistentId] = mapIcon;

                }

            }
        }

    }

    /// <summary>
    /// Forces the icon visible regardless of detection; an unknown id is only logged.
    /// </summary>
    public static void MarkDiscovered(string persistentId)
    {
        if (mapLookup.ContainsKey(persistentId))
            mapLookup[persistentId].permanentlyVisible = true;
        else
            Debug.LogWarning("No persistent with id " + persistentId);
    }

    public static void Reset()
    {
        Instance.Init();
    }

    private void Update()
    {
        // Elevation relative to the minimum game elevation, for example 500 / 100 = 5; it stays 1
        // without a camera controller.
        cachedScale = 1f;
        if(Player.Instance.cameraController != null)
        cachedScale = Player.Instance.cameraController.Elevation/Player.Instance.cameraController.minGameElevation;
    }

    public override void Init()
    {
        mapLookup.Clear();
        // Created on first Init under the manager when none is assigned.
        if (mapContainer == null)
        {
            mapContainer = new GameObject().transform;
            mapContainer.parent = transform;
            mapContainer.name = "Map Elements";
        }
        foreach (Transform child in mapContainer)
        {
            // Destroy takes effect only at the end of the frame, so deactivating first keeps old
            // icons from drawing or updating meanwhile.
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
        nexusSelection.Selection = null;
    }
}
