/*
 * Draws a warp nexus marker and a line from the nexus to its destination. The line's alpha fades
 * toward 1 or 0 at one unit per second according to showLine. A live nexus refreshes showLine
 * every frame, while data-loaded icons keep the saved flag. An inactive nexus that is not a
 * navigator stays hidden.
 */
using UnityEngine;

public class NexusIcon : MapIcon
{
    public float scale;
    public LineRenderer lineRenderer;

    /// <summary>
    /// Backs Persistent instead of the base field; base code reaches it through the virtual
    /// property.
    /// </summary>
    WarpNexus nexus;

    /// <summary>
    /// Kept out of Unity serialization, so it starts false until data or a nexus sets it.
    /// </summary>
    [System.NonSerialized]
    public bool showLine;

    public override PersistentObject Persistent
    {
        get
        {
            return nexus;
        }

        set
        {
            nexus = (WarpNexus)value;
            showLine = nexus.showLine;
            InitFromPrefab(nexus);
            if(lineRenderer != null)
                SetLine(nexus.SuperCoordinates, nexus.destination);
        }
    }

    public override bool IsVisible
    {
        get
        {
            // Checked before the base rules, so even a permanently visible nexus hides while
            // inactive unless it is a navigator.
            if (nexus != null && !nexus.active && !nexus.isNavigator)
                return false;

            return base.IsVisible;
        }
    }

    protected override void Update()
    {
        base.Update();

        if(nexus != null)
            showLine = nexus.showLine;
        
        // Both line ends share the start color's alpha.
        Color col = lineRenderer.startColor;
        if (showLine)
            col.a = Mathf.MoveTowards(col.a, 1f, Time.deltaTime);
        else
            col.a = Mathf.MoveTowards(col.a, 0f, Time.deltaTime);

        lineRenderer.startColor = col;
        lineRenderer.endColor = col;

    }

    public override void LoadFromData(SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab)
    {
        base.LoadFromData(sectorCoord, data, prefab);

        WarpNexusData nexusData = (WarpNexusData)data;

        // Builds full sector coordinates, because the line endpoints are computed from
        // SuperCoordinates rather than the transform.
        SuperCoordinates localSuperCoord = new SuperCoordinates(sectorCoord);
        localSuperCoord.localX = data.x;
        localSuperCoord.localZ = data.z;

        showLine = nexusData.showLine;
        
        SetLine(localSuperCoord, nexusData.destination);

        WarpNexus nexus = (WarpNexus)prefab;
        InitFromPrefab(nexus);
    }

    void InitFromPrefab(WarpNexus nexus)
    {
        // The size comes only from this icon's scale field divided by SECTOR_SIZE.
        float s = scale / SuperCoordinates.SECTOR_SIZE;
        visual.transform.localScale = new Vector3(s, s, s);
    }

    void SetLine(SuperCoordinates start, SuperCoordinates end)
    {
        Vector3[] positions = new Vector3[]
        {
            start.MapCoordinates,
            end.MapCoordinates
        };

        lineRenderer.SetPositions(positions);
        // Enabled whenever endpoints are set; after that, whether the line shows depends only on
        // its alpha.
        lineRenderer.enabled = true;
    }
}
