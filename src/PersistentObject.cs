/*
 * Saves and restores scene objects. PersistentData is the serializable record holding an id,
 * prefab name, local position and rotation, discovery and visibility values, and one blob per
 * IPersistentComponent. PersistentObject writes that record in PopulateDefaultSave and reads it
 * back in LoadFromData, matching component blobs to components by type name. The same class also
 * answers sector and super-coordinate queries, registers map icons and visibility modifiers in
 * Start, and runs SlowUpdate every SLOW_UPDATE seconds to mark player discovery and refresh the
 * dynamic visibility modifier.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

#pragma warning disable 0618

[System.Serializable]
public abstract class PersistentData
{

    [Tooltip("Identifier for this object, should be unique in game")]
    public string persistentId;
    public string name;
    public string prefabName;
    public float x;
    public float y;
    public float z;
    public Quaternion rotation;

    public bool playerDiscovered;
    public bool permanent;
    /// <summary>
    /// Copied from Visible.Visibility when saving; it stays 0 for objects without a Visible.
    /// </summary>
    public float lastVisibility = 0;
    /// <summary>
    /// One entry per IPersistentComponent, matched on load by its type name string.
    /// </summary>
    public List<ComponentData> componentData = new List<ComponentData>();

    /// <summary>
    /// Linear search that returns the data of the first entry whose type name matches, or null when
    /// the list is null or has no match.
    /// </summary>
    public object FindData(string componentType)
    {
        if (componentData != null)
        {
            foreach (ComponentData data in componentData)
            {
                if (data.componentType == componentType)
                {
                    return data.data;
                }
            }
        }

        return null;
    }


}

[System.Serializable]
public class ComponentData
{
    public string componentType;
    /// <summary>
    /// Holds whatever the component's GetSaveData returned, which is passed back unchanged to its
    /// LoadFromData.
    /// </summary>
    public object data;
}



public abstract class PersistentObject : MonoBehaviour, ISaveable<PersistentData>
{
    /// <summary>
    /// Seconds between SlowUpdate calls for each object.
    /// </summary>
    public const float SLOW_UPDATE = 0.25f;
    
    [Tooltip("Every persistent object must have a unique persistent id")]
    public string persistentId;
    public string prefabName;
    public MapIcon mapIconPrefab;

    private bool destroyed;

    private GameSector _sector;
    
    /// <summary>
    /// The result is the prefab name, the sector id and a random int from 0 up to but not including
    /// int.MaxValue, joined by '::'.
    /// </summary>
    public static string GenerateID(string sectorId, string prefabName)
    {
        return prefabName + "::" + sectorId + "::" + UnityEngine.Random.Range(0, int.MaxValue);
    }

    public GameSector Sector
    {
        get
        {
            // The player ship reports the world's player sector instead of searching its parents.
            if (this == Player.PlayerShip)
            {
                return GameWorld.PlayerSector;
            }
            // Cached after the first successful lookup, so moving the object under a different
            // sector later does not change the result.
            if (_sector == null)
            {
                _sector = GetComponentInParent<GameSector>();
            }

            return _sector;
        }
    }
    private SuperCoordinates _superCoordinates;

    public Vector3 Position
    {
        // Height is dropped, so distances compare on the XZ plane only.
        get { return new Vector3(transform.position.x, 0, transform.position.z); }
    }

    public SuperCoordinates SuperCoordinates
    {
        get
        {
            if (this == Player.PlayerShip)
            {
                return GameWorld.PlayerCoordinates;
            }

            // The sector part is built once and null is returned when there is no sector; local x
            // and z are refreshed on every read, so all callers share one updated instance.
            if (_superCoordinates == null)
            {
                if (Sector == null)
                {
                    return null;
                }
                _superCoordinates = SuperCoordinates.FromSectorId(Sector.sectorId);
            }
            
            _superCoordinates.localX = transform.localPosition.x;
            _superCoordinates.localZ = transform.localPosition.z;

            return _superCoordinates;
        }
    }

    public abstract PersistentData GetSaveData();

    public bool IsAlive
    {
        // this != null uses Unity's destroyed-object check, while destroyed catches objects marked
        // by Kill that still exist.
        get { return this != null && gameObject != null && destroyed == false; }
    }

    private bool _registered = false;

    public bool IsRegistered

    {
        get { return this._registered; }
        set
        {
            // Registration is one way: setting false logs an error and leaves the flag unchanged.
            if (value)
            {
                this._registered = value;
            }
            else
            {
                Debug.LogError("Cannot unregister a PersistentObject");
            }
        }
    }
    private bool _playerDiscovered = false;

    public MapIcon MapIcon
    {
        get { return _iconInstance; }
    }

    private EdgedarTarget _edgedarTarget;

    public EdgedarTarget EdgedarTarget
    {
        get
        {
            if (_edgedarTarget == null)
            {
                _edgedarTarget = GetComponent<EdgedarTarget>();
            }

            return _edgedarTarget;
        }
    }

    private MapIcon _iconInstance;

    protected Visible _visible;

    public Visible Visible
    {
        get { return _visible; }
    }
    
    
    private float _slowUpdateTimer;

    protected virtual void Start()
    {
        if (mapIconPrefab != null || this == Player.PlayerShip)
        {
            // Objects without a map icon prefab get an icon only if they are the player ship.
            _iconInstance = MapManager.RegisterPersistent(this);
        }
        
        _visible = GetComponent<Visible>();
        // A random start spreads objects' first SlowUpdate across the first interval instead of
        // running them all in the same frame.
        _slowUpdateTimer = UnityEngine.Random.Range(0, SLOW_UPDATE);

        if (this is IVisibilityModifier)
        {
            VisibilityManager.RegisterModifier(this as IVisibilityModifier);
        }
    }

    public virtual bool IsPermanent
    {
        get
        {
            return true;
        }
    }

    public bool HasPlayerDiscovered
    {
        get { return _playerDiscovered;}
        set { _playerDiscovered = value;}
    }

    protected virtual void Update()
    {
        // Leftover time past the interval is dropped on reset, so the period is SLOW_UPDATE plus
        // up to one frame.
        if (_slowUpdateTimer < SLOW_UPDATE)
        {
            _slowUpdateTimer += Time.deltaTime;
        }
        else
        {
            SlowUpdate();
            _slowUpdateTimer = 0;
        }
    }
    
    /// <summary>
    /// Counts slow updates in which the player could see this object; it never resets, so sightings
    /// need not be consecutive.
    /// </summary>
    int playerVisCounter = 0;
    protected virtual void SlowUpdate()
    {

        if (IsPermanent && !HasPlayerDiscovered)
        {
            if (VisibilityManager.CanPlayerSee(Visible))
            {
                // Discovery lands on the third sighting: the first two raise the counter to 2, and
                // the third sets the flag.
                if (playerVisCounter < 2)
                {
                    playerVisCounter++;
                }
                else
                {
                     HasPlayerDiscovered = true;
                }
            }
        }

        if (Visible != null)
        {
            // Runs every slow update, discovered or not, whenever a Visible was found in Start.
            Visible.dynamicModifier = GetDynamicVis();
        }
    }

    protected virtual float GetDynamicVis()
    {
        return VisibilityManager.GetModifierAt(Position);
    }

    public void AutoGenerateId()
    {
        // Requires a parent GameSector, since Sector is dereferenced here without a null check.
        persistentId = GenerateID(Sector.SuperCoordinates.GetSectorId(), prefabName);
    }
    
    protected void PopulateDefaultSave(PersistentData data)
    {
        data.persistentId = persistentId;
        data.prefabName = prefabName;

        data.name = this.name;
        data.playerDiscovered = _playerDiscovered;
        data.permanent = IsPermanent;
        // Local values are saved, so the position and rotation are relative to the current parent.
        data.x = transform.localPosition.x;
        data.y = transform.localPosition.y;
        data.z = transform.localPosition.z;
        data.rotation = transform.localRotation;
        if (Visible != null)
        {
            data.lastVisibility = Visible.Visibility;
        }

        //Save generic components
        IPersistentComponent[] comps = GetComponents<IPersistentComponent>();
        foreach (IPersistentComponent comp in comps)
        {
            ComponentData cData = new ComponentData();
            // The full type name is the key that LoadFromData later passes to
            // GetComponent(string).
            cData.componentType = comp.GetType().ToString();
            cData.data = comp.GetSaveData();
            // Entries are appended, so each save needs a fresh data object to avoid duplicate
            // entries.
            data.componentData.Add(cData);
        }
    }

    public virtual void LoadFromData(PersistentData data)
    {
        // Restores the name, id, prefab name, discovery flag and local transform; permanent and
        // lastVisibility are not read back here.
        this.name = data.name;
        persistentId = data.persistentId;
        prefabName = data.prefabName;
        _playerDiscovered = data.playerDiscovered;
        
        Vector3 pos = new Vector3(data.x, data.y, data.z);
        transform.localPosition = pos;
        transform.localRotation = data.rotation;

        //Load generic components
        foreach (ComponentData comp in data.componentData)
        {
            if (comp.data == null)
            {
                Debug.LogError("Missing component data");
                continue;
            }
            // The component is found by its saved type name on this same GameObject; entries with
            // null data or no matching component are logged and skipped.
            Component component = GetComponent(comp.componentType);
            if (component == null)
            {
                Debug.LogError("Save data for '" + data.persistentId + "' expected a component of type " + comp.componentType);
                continue;
            }

            (component as IPersistentComponent).LoadFromData(comp.data);
        }
    }

    protected virtual void Kill()
    {
        // This only marks the object and notifies its map icon; it does not destroy the
        // GameObject.
        destroyed = true;

        if (this._iconInstance != null)
        {
            this._iconInstance.PersistentDestroyed();
        }
    }
    
    [Button]
    public virtual PersistentObject EditorUpdate()
    {
        // The save data is taken before the old GameObject is destroyed, because DestroyImmediate
        // removes the components it reads.
        PersistentData data = GetSaveData();
        PersistentObject newObj = GameWorld.LoadPersistent(data);
        // The rebuilt object goes under the same parent as the original.
        newObj.transform.parent = transform.parent;
        Debug.Log("Fixing " + this);
       DestroyImmediate(this.gameObject);
        
        return newObj;
    }
}
