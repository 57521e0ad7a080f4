using UnityEngine;

/// <summary>
/// Draws vector as a line starting at this object's world position.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class VectorVisualizer : MonoBehaviour
{

    public LineRenderer line;
    public Vector3 vector;

    // Start is called before the first frame update
    void Start()
    {
        line = GetComponent<LineRenderer>();
        // The line always has exactly two points, start and tip.
        line.positionCount = 2;
    }

    // Update is called once per frame
    void Update()
    {
        line.SetPosition(0, transform.position);
        line.SetPosition(1, transform.position + vector);
    }
}
