/*
 * Keeps a textured quad centred under a camera and scrolls its texture to fake parallax.
 * Reposition takes the camera, and Start must run first so the cached material exists. Both scale
 * and texture scroll depend on the vertical gap between camera and backdrop, so a nearer backdrop
 * appears to move faster.
 */
using UnityEngine;

public class Backdrop : MonoBehaviour {

	protected Material material;

	protected virtual void Start()
	{
		material = GetComponent<Renderer>().material;
	}

	Vector3 lastPosition;

	float lastDistance;

	public float shiftFactor = 1f;
	public bool autoFit = true;
    public void Reposition(Camera targetCamera)
	{
        float distance = Mathf.Abs(targetCamera.transform.position.y - transform.position.y);
        if (autoFit)
        {
            // Scaling only when the gap changes makes the quad exactly as wide as the camera's
            // view at that depth, measured between the two viewport corners.
            if (distance != lastDistance)
            {
                var corner1 = targetCamera.ViewportToWorldPoint(new Vector3(0f, 0f, distance));
                var corner2 = targetCamera.ViewportToWorldPoint(new Vector3(1f, 1f, distance));
                var lensWidth = corner2.x - corner1.x;
                transform.localScale = new Vector3(lensWidth, lensWidth, lensWidth);
                lastDistance = distance;
            }
        }
		// Follows the camera on x and z but keeps its own height, so the gap stays the same.
		var camPos = targetCamera.transform.position;
		camPos.y = transform.position.y;
		transform.position = camPos;

        Vector2 offset = material.GetTextureOffset("_MainTex");
		float deltaX = transform.position.x - lastPosition.x;
		float deltaY = transform.position.z - lastPosition.z;

        // A jump of over 100 units on either axis, such as a teleport, resets the reference point
        // without scrolling.
        if (Mathf.Abs(deltaX) > 100f || Mathf.Abs(deltaY) > 100f)
        {
            lastPosition = transform.position;
            return;
        }

		// Scroll is inversely proportional to the gap: the camera moving 5 units at distance 50
		// with shiftFactor 1 adds 0.1 to the offset.
		offset.x += deltaX * (1f / distance) * shiftFactor;
		offset.y += deltaY * (1f / distance) * shiftFactor;
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
		lastPosition = transform.position;
	}

}
