using UnityEngine;

/// <summary>
/// Gives its object an Edgedar icon while it exists; the icon shows when the object is off
/// screen and the player can see it.
/// </summary>
public class EdgedarTarget : MonoBehaviour
{
    public EdgedarIcon edgedarPrefab;
    [Tooltip("Bounds used to tell whether the object is on screen")]
    public Collider visualCollider;
    public Color iconColor = Color.white;

    private EdgedarIcon _icon;
    private Visible _visible;

    /// <summary>
    /// Made on first use, so missions can mark an objective before Start.
    /// </summary>
    public EdgedarIcon Icon
    {
        get
        {
            if (_icon == null && edgedarPrefab != null)
            {
                _icon = Manager<UIManager>.Instance.edgedar.RegisterEdgedarTarget(this);
                _icon.target = this;
            }
            return _icon;
        }
    }

    /// <summary>
    /// Seen by the player; an object without a Visible component is always seen.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            if (_visible == null)
            {
                _visible = GetComponent<Visible>();
            }
            if (_visible == null)
            {
                return true;
            }
            return VisibilityManager.CanPlayerSee(_visible);
        }
    }

    void Start()
    {
        // Touching Icon registers it.
        if (Icon == null)
        {
            Debug.LogWarning(this + " has no edgedar prefab");
        }
    }

    void OnDestroy()
    {
        if (_icon != null)
        {
            Destroy(_icon.gameObject);
        }
    }
}
