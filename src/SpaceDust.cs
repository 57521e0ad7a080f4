/*
 * Shifts this dust opposite to the camera's movement each late update, scaled by a random factor
 * of 2 to 8 chosen on Start, which also gives it a short random trail length.
 */
using UnityEngine;

public class SpaceDust : MonoBehaviour {

	public float movementScale;

	TrailRenderer trail;
	Transform cameraTrans;
	Vector3 cameraPos;
	Vector3 lastPos;
	
	
	void Start () {
		lastPos = transform.position;
		trail = GetComponent<TrailRenderer>();
		cameraTrans = Camera.main.transform;
		cameraPos = cameraTrans.position;
		trail.time = Random.Range(0.07f, 0.2f);
		movementScale = Random.Range(2f,8f);

	}
	
	// Update is called once per frame
	void LateUpdate () {
		Vector3 deltaPos = cameraPos - cameraTrans.position;
		transform.position += deltaPos*movementScale;
		cameraPos = cameraTrans.position;
		lastPos = transform.position;

	}
}
