/*
 * Gives each instance a random rotation of up to 360 degrees and a uniform scale between minSize
 * and maxSize once on Start.
 */
using UnityEngine;

public class ParallaxRandomizer : MonoBehaviour {

	public float minSize = 1f;
	public float maxSize = 1f;

	// Use this for initialization
	void Start () {
		transform.Rotate(transform.up * Random.Range(0f, 360f));

		float size = Random.Range(minSize, maxSize);
		transform.localScale = new Vector3(size, size, size);
	}
	

}
