/*
 * Adds a trigger sphere at twice the parent ship's radius in Start, and stores that radius and its
 * square.
 */
using UnityEngine;

public class ShipRepulsion : MonoBehaviour {
	public const float RADIUS_SCALE = 2f;
	public const float PEAK_FORCE = 1f;

	Ship _ship;
	private float radius;
	private float rSqr;

	void Start() {
		_ship = GetComponentInParent<Ship>();
		var col = gameObject.AddComponent<SphereCollider>();
		radius = _ship.Radius * RADIUS_SCALE;
		col.radius = radius;
		rSqr = radius * radius;
		col.isTrigger = true;
	}

}
