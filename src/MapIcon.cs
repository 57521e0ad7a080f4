/*
 * Shows a map marker that follows a live persistent object or, when built from save data, sits at
 * a stored position. Each frame it fades the `_TintColor` alpha toward 1 while visible and toward
 * 0 otherwise. Every 0.5 seconds it asks VisibilityManager again whether it can be seen, using
 * ship sight while the object is active and map detection otherwise. After PersistentDestroyed it
 * counts as hidden, fades out, then destroys its own GameObject.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class MapIcon : MonoBehaviour
{
    /// <summary>
    /// Seconds between SlowUpdate runs; the visibility result stays cached in cachedIsVisible
    /// between them.
    /// </summary>
    public const float SLOW_UPDATE = 0.5f;

    public Renderer visual;

    [ReadOnly]
    public string persistentId;

    private bool isDestroyed = false;

    /// <summary>
    /// Sets how much the icon grows with map zoom, as factor = 1 + MapScale * mapScaling; for
    /// example, MapScale 4 and mapScaling 0.25 give 2, while 0 keeps unit scale.
    /// </summary>
    public float mapScaling = 0f;

    [ReadOnly] public bool canPlayerSee = false;
    [ReadOnly] public bool canPlayerMapSee = false;
    [ReadOnly] public bool permanentlyVisible = false;

    [ReadOnly] public float lastVisibility = 0f;

    [ReadOnly] public float alpha = 0.01f;

    /// <summary>
    /// Starts at -1 so the first Update sees a change and applies the scale.
    /// </summary>
    float lastMapScale = -1f;
    bool cachedIsVisible = false;

    float slowTimer = 0f;

    private PersistentObject _persistent;

    public virtual PersistentObject Persistent
    {
        get { return _persistent; }

        set
        {
            _persistent = value;
        }
    }

    /// <summary>
    /// Destroyed overrides permanentlyVisible, which overrides the last SlowUpdate result, so a
    /// discovered icon still fades out once destroyed.
    /// </summary>
    public virtual bool IsVisible
    {
        get
        {
            if (isDestroyed)
                return false;

            if (permanentlyVisible)
                return true;

            return cachedIsVisible;
        }
    }
    
    /// <summary>
    /// Only sets a flag; Update destroys the GameObject once alpha has faded to 0.
    /// </summary>
    public void PersistentDestroyed()
    {
        isDestroyed = true;
    }

    /// <summary>
    /// Places the icon inside its sector at the saved local x/z and restores discovery as
    /// permanentlyVisible; subclasses use prefab for size and tint.
    /// </summary>
    public virtual void LoadFromData(SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab)
    {
        SuperCoordinates mapCoordinate = new SuperCoordinates(sectorCoord);
        mapCoordinate.localX = data.x;
        mapCoordinate.localZ = data.z;

        lastVisibility = data.lastVisibility;
        permanentlyVisible = data.playerDiscovered;

        // MapManager parents the icon after this call, and assigning transform.parent keeps world
        // position, so this becomes the icon's world map position.
        transform.localPosition = mapCoordinate.MapCoordinates;

        persistentId = data.persistentId;
    }
    
    void Start()
    {
        alpha = 0.01f;
    }

    protected virtual void Update()
    {
        // The timer resets to 0 rather than subtracting 0.5, so leftover time is dropped.
        slowTimer += Time.deltaTime;
        if (slowTimer > SLOW_UPDATE)
        {
            slowTimer = 0f;
            SlowUpdate();
        }

        if (IsVisible)
        {
            // Live objects move the icon every frame; icons loaded from data keep their loaded
            // position.
            if (Persistent != null && Persistent.SuperCoordinates != null)
            {
                transform.position = Persistent.SuperCoordinates.MapCoordinates;

                // Once a permanent object is discovered, its icon stays visible after it leaves
                // detection range.
                if(Persistent.HasPlayerDiscovered && Persistent.IsPermanent)
                {
                    permanentlyVisible = true;
                }
            }

            if (alpha < 1f)
            {
                // Fades at 0.5 per second, so going from 0 to full opacity takes about 2 seconds.
                alpha = Mathf.MoveTowards(alpha, 1f, Time.deltaTime*.5f);
                Color color = visual.material.GetColor("_TintColor");
                color.a = alpha;
                visual.material.SetColor("_TintColor", color);
                
            }
        }
        else
        {
            if(alpha > 0f)
            {
                alpha = Mathf.MoveTowards(alpha, 0f, Time.deltaTime*.5f);
                Color color = visual.material.GetColor("_TintColor");
                color.a = alpha;
                visual.material.SetColor("_TintColor", color);
            }
            else if (isDestroyed)
                Destroy(gameObject);
        }


        //call each frame for resizing logic
        if (MapManager.MapScale != lastMapScale)
        {
            float factor = 1f + MapManager.MapScale * mapScaling;
            transform.localScale = new Vector3(factor, factor, factor);
            lastMapScale = MapManager.MapScale;
        }
    }

    private void SlowUpdate()
    {
        // While the object is active, sight is judged from its Visible; otherwise map detection
        // uses this icon's position flattened to y = 0 and the saved lastVisibility.
        if (Persistent != null && Persistent.gameObject.activeInHierarchy)
        {
            canPlayerSee = VisibilityManager.CanPlayerSee(Persistent.Visible);
            cachedIsVisible = canPlayerSee;
        }
        else
        {
            canPlayerMapSee = VisibilityManager.IsMapVisible(new Vector3(transform.position.x, 0f, transform.position.z), lastVisibility);
            cachedIsVisible = canPlayerMapSee;
        }
    }

}
