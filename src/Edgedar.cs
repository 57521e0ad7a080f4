using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Edgedar : MonoBehaviour
{
    private HashSet<EdgedarIcon> icons = new HashSet<EdgedarIcon>();

    private Canvas canvas;

    private CanvasFader _fader;

    public const float MAX_RANGE = 1500;

    private RectTransform canvasRect;

    private Camera gameCamera;

    private Ship missileLock;

    public Ship MissileLock {get {return missileLock;} set { missileLock = value;}}

    List<EdgedarIcon> left = new List<EdgedarIcon>();
    List<EdgedarIcon> right = new List<EdgedarIcon>();
    List<EdgedarIcon> bottom = new List<EdgedarIcon>();
    List<EdgedarIcon> top = new List<EdgedarIcon>();

    public CanvasFader Fader {get {
        if (_fader == null) _fader = GetComponent<CanvasFader>();
        return _fader;
    }}

    void Awake()
    {
        canvas = GetComponent<Canvas>();
        _fader = GetComponent<CanvasFader>();
        canvasRect = GetComponent<RectTransform>();

        // Needs the Player manager to exist and to have its camera set before this Awake runs.
        gameCamera = Manager<Player>.Instance.cameraController.gameCamera;
    }

    void Update()
    {
        left.Clear();
        right.Clear();
        bottom.Clear();
        top.Clear();
        icons.RemoveWhere(icon => icon == null);

        foreach (EdgedarIcon icon in icons)
        {
            PositionIcon(icon);

            if (icon.Visible)
            {
                if (icon.edge == 0)
                {
                    left.Add(icon);
                }
                else if (icon.edge == 1)
                {
                    right.Add(icon);
                }
                else if (icon.edge == 2)
                {
                    bottom.Add(icon);
                }
                else if (icon.edge == 3)
                {
                    top.Add(icon);
                }
            }
            // Reset every frame; CheckEdge then clears it for icons that overlap a closer one.
            icon.overlapClosest = true;
        }

        // Edge numbers follow the frustum plane order: 0 left, 1 right, 2 bottom, 3 top.
        CheckEdge(left, 0);
        CheckEdge(right, 1);
        CheckEdge(bottom, 2);
        CheckEdge(top, 3);
    }

    /// <summary>
    /// Compares each pair on one edge. Icons within 25 units vertically on the sides, or 40
    /// horizontally on top or bottom, overlap; the farther one loses overlapClosest. Equal
    /// distances mark the later icon.
    /// </summary>
    void CheckEdge(List<EdgedarIcon> icons, int edge)
    {
        int vDist = 25;
        int hDist = 40;
        for (int i = 0; i < icons.Count; i++)
        {
            EdgedarIcon icon = icons[i];
            for (int j = i + 1; j < icons.Count; j++)
            {
                EdgedarIcon other = icons[j];
                if (edge == 0 || edge == 1)
                {
                    if (Mathf.Abs(icon.RectTransform.anchoredPosition.y - other.RectTransform.anchoredPosition.y) < vDist)
                    {
                        if (other.dist < icon.dist)
                        {
                            icon.overlapClosest = false;
                        }
                        else
                        {
                            other.overlapClosest = false;
                        }
                    }
                }
                else
                {
                    if (Mathf.Abs(icon.RectTransform.anchoredPosition.x - other.RectTransform.anchoredPosition.x) < hDist)
                    {
                        if (other.dist < icon.dist)
                        {
                            icon.overlapClosest = false;
                        }
                        else
                        {
                            other.overlapClosest = false;
                        }
                    }
                }
            }
        }
    }

    public EdgedarIcon RegisterEdgedarTarget(EdgedarTarget target)
    {
        // Keeps world position when parenting. Callers must release the returned icon, since this
        // class only drops destroyed icons.
        EdgedarIcon icon = Object.Instantiate(target.edgedarPrefab);
        icon.transform.SetParent(canvas.transform, true);
        icon.edgedar = this;
        this.icons.Add(icon);
        return icon;
    }

    /// <summary>
    /// Casts a ray from the camera towards the target, both flattened onto the ground plane, and finds where it crosses the
    /// side planes of the camera frustum. The closest crossing that lies before the target gives the edge point and the edge
    /// the icon sits on. The icon is shown only when the target is off screen, visible and within range.
    /// </summary>
    public void PositionIcon(EdgedarIcon icon)
    {
        if(icon == null || icon.target == null) return;

        Vector3 position = icon.target.transform.position;
        position.y = 0; // our icons are top down
        Vector3 cameraPos = gameCamera.transform.position;
        cameraPos.y = 0; // our icons are top down
        
        float unclamped = Vector3.Distance(position, cameraPos);
        icon.dist = unclamped;

        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(gameCamera);
        Ray ray = new Ray(cameraPos, position - cameraPos);
        Vector3 closestPoint = Vector3.zero;
        float closestDist = Mathf.Infinity;
        bool offscreen = false;
        bool onScreen = false;

        int edge = 0;

        // Only the first four planes, the sides, are tested; near and far are skipped.
        for (int i = 0; i < 4; i++)
        {
            Plane plane = planes[i];
            // Draw ray from camera to the object, find where it crosses the plane
            float searchDist;
            if (plane.Raycast(ray, out searchDist))
            {
                // If the distance this ray crosses is less than the closest ray we've found
                if (searchDist < closestDist)
                {
                    // and if the distance the ray travels is less than the distance of the object, return a point on that ray
                    if (unclamped > searchDist)
                    {   
                        closestPoint = ray.GetPoint(searchDist);
                        closestDist = searchDist;
                        edge = i;
                        offscreen = true;
                        // If the crossing is within a small margin of the object's distance, treat the object as near the screen
                        if (searchDist + 10 > unclamped) onScreen = true;
                    }
                }
            }
        }

        icon.edge = edge;

        // Test whether the object's collider intersects the viewable frustum
        if (icon.target.visualCollider != null)
        {
            // Half the collider size gives a smaller box, so a ship counts as on screen only once
            // well inside the view.
            Bounds bounds = new Bounds(icon.target.visualCollider.bounds.center, icon.target.visualCollider.bounds.size * 0.5f);
            onScreen = GeometryUtility.TestPlanesAABB(planes, bounds);
        }

        icon.offscreen = offscreen;
        icon.nearscreen = onScreen;

        Vector2 viewportPoint;
        
        // offscreen is true only if some side plane is crossed before the target.
        if (offscreen)
        {
            // Use the point where the ray crosses the frustum edge
            viewportPoint = gameCamera.WorldToViewportPoint(closestPoint);
            if (onScreen)
            {
                icon.Visible = false;
            }
            else if (icon.target.IsVisible)
            {
                // Beyond MAX_RANGE, 1500 units on the ground plane, no icon is shown.
                if (unclamped < MAX_RANGE)
                {
                    icon.Visible = true;
                }
                else
                {
                    icon.Visible = false;
                }
            }
            else
            {
                icon.Visible = false;
            }
        }
        else
        {
            // Always use real position to look smooth
            viewportPoint = gameCamera.WorldToViewportPoint(position);
            icon.Visible = false;
        }

        // Moves the icon inward by half its size at each edge. At x 0 it shifts right by half the
        // width, at 1 left by half, so it stays inside the canvas.
        float x = Mathf.Lerp(icon.RectTransform.rect.width / 2, -icon.RectTransform.rect.width / 2, viewportPoint.x);
        float y = Mathf.Lerp(icon.RectTransform.rect.height / 2, -icon.RectTransform.rect.height / 2, viewportPoint.y);

        // Convert viewportPoint to APP overlay
        Vector2 screenPos = new Vector2(
            viewportPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f + x,
            viewportPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f + y);
        
        icon.RectTransform.anchoredPosition = screenPos;
    }

    public Vector2 GetScreenPos(Vector3 worldPos)
    {
        Vector2 viewportPoint = gameCamera.WorldToViewportPoint(worldPos);
        // Canvas sizeDelta is width/height of canvas, so this maps viewport point
        // coordinates to rect with the origin in the center
        Vector2 screenPos = new Vector2(
            viewportPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
            viewportPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
        return screenPos;
    }

    /// <summary>
    /// Returns how many canvas units the radius spans on screen horizontally, by projecting the
    /// centre and a point offset along world x.
    /// </summary>
    public float GetReticuleSize(Vector3 target, float radius)
    {
        Vector2 viewportPoint = gameCamera.WorldToViewportPoint(target);
        Vector2 screenPos1 = new Vector2(
            viewportPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
            viewportPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);

        viewportPoint = gameCamera.WorldToViewportPoint(new Vector3(target.x + radius, target.y, target.z));

        Vector2 screenPos2 = new Vector2(
            viewportPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
            viewportPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);

        return Mathf.Abs(screenPos1.x - screenPos2.x);
    }
}
