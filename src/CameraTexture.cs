using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A view of sourceCamera shown in part of the screen; finds what lies under the mouse in that
/// view and reports a left click in it.
/// </summary>
public class CameraTexture : MonoBehaviour
{
    public Camera sourceCamera;
    [Tooltip("The part of the screen the view fills, from (0,0) bottom left to (1,1) top right")]
    public Rect screenRect = new Rect(0f, 0f, 1f, 1f);
    public LayerMask targetLayers = -1;
    [Tooltip("Run when the left mouse button goes down inside the view")]
    public UnityEvent onClick = new UnityEvent();

    /// <summary>
    /// The mouse in sourceCamera's viewport coordinates, (0,0) to (1,1) inside the view, z 0.
    /// </summary>
    public Vector3 MousePosition
    {
        get
        {
            Vector3 mouse = Input.mousePosition;
            float x = (mouse.x / Screen.width - screenRect.x) / screenRect.width;
            float y = (mouse.y / Screen.height - screenRect.y) / screenRect.height;
            return new Vector3(x, y, 0f);
        }
    }

    /// <summary>
    /// Every collider under the mouse in this view, nearest first; empty while the mouse is
    /// outside it.
    /// </summary>
    public RaycastHit[] MouseTargets
    {
        get
        {
            Vector3 mouse = MousePosition;
            if (sourceCamera == null || mouse.x < 0 || mouse.x > 1 || mouse.y < 0 || mouse.y > 1)
            {
                return new RaycastHit[0];
            }
            Ray ray = sourceCamera.ViewportPointToRay(mouse);
            RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, targetLayers);
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }

    // After every Update, so what lies under the mouse is already known this frame.
    void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mouse = MousePosition;
            if (mouse.x >= 0 && mouse.x <= 1 && mouse.y >= 0 && mouse.y <= 1)
            {
                onClick.Invoke();
            }
        }
    }
}
