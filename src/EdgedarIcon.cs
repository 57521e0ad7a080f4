using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arrow at the screen edge pointing at an off-screen target. Edgedar places it each frame
/// and decides Visible; of icons overlapping on one edge only the closest, or an objective, shows.
/// </summary>
public class EdgedarIcon : MonoBehaviour
{
    public Image image;
    [Tooltip("Shown while the target is a mission objective")]
    public GameObject objectiveMarker;

    [System.NonSerialized]
    public EdgedarTarget target;
    [System.NonSerialized]
    public Edgedar edgedar;

    // 0 left, 1 right, 2 bottom, 3 top
    [System.NonSerialized]
    public int edge;
    [System.NonSerialized]
    public float dist;
    [System.NonSerialized]
    public bool overlapClosest = true;
    [System.NonSerialized]
    public bool offscreen;
    [System.NonSerialized]
    public bool nearscreen;

    private bool _visible = false;
    private bool _objective = false;
    private RectTransform _rect;

    public RectTransform RectTransform
    {
        get
        {
            if (_rect == null)
            {
                _rect = GetComponent<RectTransform>();
            }
            return _rect;
        }
    }

    public bool Visible
    {
        get { return _visible; }
        set { _visible = value; }
    }

    public bool IsObjective
    {
        get { return _objective; }
        set
        {
            _objective = value;
            if (objectiveMarker != null)
            {
                objectiveMarker.SetActive(value);
            }
        }
    }

    void LateUpdate()
    {
        // Runs after Edgedar has placed the icons and marked the overlaps.
        bool shown = _visible && (overlapClosest || _objective);
        if (target == null || !target.isActiveAndEnabled)
        {
            shown = false;
        }
        if (image != null)
        {
            image.enabled = shown;
            if (target != null)
            {
                image.color = target.iconColor;
            }
        }
        if (objectiveMarker != null)
        {
            objectiveMarker.SetActive(shown && _objective);
        }
    }
}
