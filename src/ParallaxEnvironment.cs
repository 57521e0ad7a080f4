/*
 * Keeps a fixed set of prefab instances scattered around the main camera, and each late update
 * wraps any that fall outside the width-by-height box to the opposite side. Elements are thinned
 * by index: one whose fraction i/count is at or above density is hidden, so density 0.5 leaves the
 * first half visible.
 */
using UnityEngine;

public class ParallaxEnvironment : MonoBehaviour {
	public GameObject prefab;
	public int maxElements;
	public int near;
	public int far;
	public int width = 100;
	public int height = 100;
	public float density = 1.0f;
	void Start(){
		InitVolume();
		
	}
	void LateUpdate()
	{
		// The bounds use integer division, so an odd width of 101 gives a half-width of 50.
		float xMin = Camera.main.transform.position.x - width/2;
		float xMax = Camera.main.transform.position.x + width/2;
		float zMax = Camera.main.transform.position.z + height/2;
		float zMin = Camera.main.transform.position.z - height/2;

		int i = 0;
		int total = transform.childCount;
		foreach(Transform t in transform){
			GameObject g = t.gameObject;
			bool somethingChanged = false;
			Vector3 newPos = t.position;
			if(newPos.x<xMin){
				somethingChanged = true;
				newPos.x+=width;
			}
			if(newPos.x>xMax){
				somethingChanged = true;
				newPos.x-=width;
			}
			if(newPos.z>zMax){
				somethingChanged = true;
				newPos.z-=height;
			}
			if(newPos.z<zMin){
				somethingChanged = true;
				newPos.z+=height;
			}
			if(somethingChanged){
				g.transform.position = newPos;
				// Trails are cleared so a wrapped element does not draw a streak across the
				// screen.
				TrailRenderer rend = g.GetComponentInChildren<TrailRenderer>();
				if(rend != null){
					rend.Clear();
				}
				float newDensity = (float)i/(float)total;
				if(g.activeSelf && density <=newDensity){
					g.SetActive(false);
				}
				if(!g.activeSelf && density > newDensity){
					g.SetActive(true);
				}
			}
			i ++;
		}
		
	}
	private void InitVolume(){
		foreach(Transform t in transform){
			Destroy(t.gameObject);
		}
		for(int i =0; i < maxElements; i ++)
		{
			GameObject spawn = Instantiate(prefab);
			spawn.transform.parent = transform;
			Vector3 pos = Camera.main.transform.position;
			pos.x += Random.Range(-width/2, width/2);
			pos.z += Random.Range(-height/2, height/2);
			// These Random.Range calls use int arguments, which exclude the upper bound, so
			// heights run from far to near minus one.
			pos.y = Random.Range(far,near);
			spawn.transform.position = pos;
			float newDensity = (float)i/(float)maxElements;
			if(spawn.activeSelf && density <= newDensity){
				spawn.SetActive(false);
			}
			if(!spawn.activeSelf && density > newDensity){
				spawn.SetActive(true);
			}
			
		}
	}


}
