using UnityEngine;

/// <summary>
/// Keeps the game camera straight above the player, at a zoomable height while flying and far
/// higher in map mode. Heights ease toward their targets in real time.
/// </summary>
public class CameraController : MonoBehaviour
{
    public Camera gameCamera;
    [Tooltip("The map's camera: kept over the player's map position, at the same height in map units")]
    public Camera mapCamera;

    public float minGameElevation = 50f;
    public float maxGameElevation = 250f;
    public float gameElevation = 100f;
    public float mapElevation = 2000f;
    public float maxMapElevation = 20000f;
    [Tooltip("How fast the height eases toward its target, per second")]
    public float easing = 4f;

    private bool _mapMode = false;
    private float _elevation = -1f;

    public bool IsMapMode
    {
        get { return _mapMode; }
        set { _mapMode = value; }
    }

    /// <summary>
    /// The camera's present height above the game plane.
    /// </summary>
    public float Elevation
    {
        get
        {
            if (_elevation < 0)
            {
                return TargetElevation;
            }
            return _elevation;
        }
    }

    private float TargetElevation
    {
        get { return _mapMode ? mapElevation : gameElevation; }
    }

    /// <summary>
    /// Positive zooms in, negative out, as a fraction of the height: 0.1 comes 10% closer.
    /// </summary>
    public void Zoom(float amount)
    {
        if (_mapMode)
        {
            mapElevation = Mathf.Clamp(mapElevation * (1f - amount), maxGameElevation, maxMapElevation);
        }
        else
        {
            gameElevation = Mathf.Clamp(gameElevation * (1f - amount), minGameElevation, maxGameElevation);
        }
    }

    public void SetMapElevation(float elevation)
    {
        mapElevation = Mathf.Clamp(elevation, maxGameElevation, maxMapElevation);
    }

    /// <summary>
    /// Run by GameManager after every Update, so the camera follows the player's latest position.
    /// </summary>
    public void OrderedUpdate()
    {
        if (_elevation < 0)
        {
            _elevation = TargetElevation;
        }
        else
        {
            _elevation = Mathf.Lerp(_elevation, TargetElevation, Mathf.Clamp01(Time.unscaledDeltaTime * easing));
        }

        if (mapCamera != null && GameWorld.PlayerCoordinates != null)
        {
            // The map lays each sector out as one unit (SuperCoordinates.MapCoordinates).
            Vector3 mapTarget = GameWorld.PlayerCoordinates.MapCoordinates;
            mapCamera.transform.position = new Vector3(mapTarget.x, _elevation / SuperCoordinates.SECTOR_SIZE, mapTarget.z);
            mapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        }

        if (gameCamera == null)
        {
            return;
        }
        Vector3 target = Player.PlayerPosition;
        gameCamera.transform.position = new Vector3(target.x, target.y + _elevation, target.z);
        gameCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
    }
}
