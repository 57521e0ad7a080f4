/*
 * Fills up to three depth regions with weighted-random prefabs around the camera and keeps them
 * wrapped into a box that follows it, showing each element only where the volume's density at its
 * position exceeds its index fraction. Density depends on distance from this object's position: a
 * falloff curve from the centre out to maxRange, or a ring between innerRadius and maxRange when
 * innerRadius is positive. Start builds the regions, LateUpdate wraps them and records the density
 * under the camera, and maxRange and innerRadius are saved and loaded.
 */
using UnityEngine;


public class ParallaxVolume : PersistentObject {


	public float currentDensity;
	[Tooltip("If greater than 0, the parallax volume will be a hollow disc (e.g., asteroid belt)")]
	public float innerRadius = 0;
	public ParallaxRegion near;
	public ParallaxRegion medium;
	public ParallaxRegion far;
	[Tooltip("Density falls off at this power. 0.5 = SqrRt 1 = Linear, 2 = Squared.")]
	public float falloff = 1;
	public float maxRange = 100;
	Camera targetCamera;

	protected override void Start()
	{
		base.Start();
        targetCamera = Camera.main;
		InitVolume(near);
		InitVolume(medium);
		InitVolume(far);		
	}
	void LateUpdate()
	{
        UpdateVolume(near);
		UpdateVolume(medium);
		UpdateVolume(far);
		
	}
	
	protected float GetLocalDensityAtDistance(float dist){
		float localDensity;
        if (innerRadius <= 0)
        {
			// Solid disc: with maxRange 100 and falloff 1, a point 25 away has density 0.75; with
			// falloff 2 it is 0.5625.
			localDensity = Mathf.Pow(Mathf.Clamp(1 - dist / maxRange, 0, 1), falloff);
        }
        else
        {
			// Ring: with innerRadius 60 and maxRange 100 the middle is 80 and the half-width 20,
			// so distance 90 gives 1 - 10/20 = 0.5 before falloff, and anything under 60 or over
			// 100 gives 0.
			float ringMid = (maxRange + innerRadius) / 2f;
			float ringWidth = (maxRange - innerRadius);
			float ringDist = Mathf.Abs(dist - ringMid);
			if (ringDist > ringWidth / 2)
			{
				localDensity = 0;
			}
			else
			{
				localDensity = Mathf.Pow(Mathf.Clamp(1 - ringDist / (ringWidth / 2f), 0, 1), falloff);
			}
        }
		return localDensity;
	}

	protected virtual float GetLocalDensity(Vector3 pos){
		float dist = Vector3.Distance(Position, pos);
		return GetLocalDensityAtDistance(dist);
	}

	void InitVolume(ParallaxRegion volume){
		// Regions without selections are not populated.
		if (volume == null || volume.selections.Count == 0) return;
		volume.Init();
		foreach(Transform t in volume.container){
			Destroy(t.gameObject);
		}
		volume.elements = new Transform[volume.maxElements];
		for(int i =0; i < volume.maxElements; i ++)
		{
			var spawn = CreateElement(volume);
			Vector3 pos =targetCamera.transform.position;
			pos.x += Random.Range(-volume.width/2f, volume.width/2f);
			pos.z += Random.Range(-volume.height/2f, volume.height/2f);
			pos.y = Random.Range(volume.far, volume.near);
			spawn.transform.position = pos;
            float localDensity = GetLocalDensity(pos);
			// The index fraction acts as a fixed threshold: with 10 elements, element 3 shows only
			// where density is above 0.3, so thinner areas keep fewer, lower-index elements.
			float newDensity = (float)i/(float)volume.maxElements;
			if(spawn.activeSelf && localDensity <= newDensity){
				spawn.SetActive(false);
			}
			if(!spawn.activeSelf && localDensity > newDensity){
				spawn.SetActive(true);
			}
			volume.elements[i] = spawn.transform;
		}
	}
	void UpdateVolume(ParallaxRegion volume){
		if (volume == null || volume.container == null || volume.elements == null) return;
		Vector3 camPos = targetCamera.transform.position;
		// Density is sampled at the camera's ground position, so camera height does not change
		// currentDensity.
		camPos.y = 0;
		currentDensity = GetLocalDensity(camPos);
		float xMin = targetCamera.transform.position.x - volume.width/2;
		float xMax = targetCamera.transform.position.x + volume.width/2;
		float zMax = targetCamera.transform.position.z + volume.height/2;
		float zMin = targetCamera.transform.position.z - volume.height/2;

		int totalElements = volume.elements.Length;
		for(int i = 0; i<totalElements; i++){
			var t = volume.elements[i];
			GameObject g = t.gameObject;
			bool somethingChanged = false;
			Vector3 newPos = t.position;
			// Each axis wraps by at most one box size per frame, and visibility is re-evaluated
			// only for elements that moved.
			if(newPos.x<xMin){
				somethingChanged = true;
				newPos.x+=volume.width;
			}else if(newPos.x>xMax){
				somethingChanged = true;
				newPos.x-=volume.width;
			}
			if(newPos.z>zMax){
				somethingChanged = true;
				newPos.z-=volume.height;
			}else if(newPos.z<zMin){
				somethingChanged = true;
				newPos.z+=volume.height;
			}
			if(somethingChanged){
				g.transform.position = newPos;
				TrailRenderer rend = g.GetComponentInChildren<TrailRenderer>();
				if(rend != null){
					rend.Clear();
				}
			    float localDensity = GetLocalDensity(newPos);
				float newDensity = (float)i/(float)totalElements;
				if(g.activeSelf && localDensity <= newDensity){
					g.SetActive(false);
				}
				if(!g.activeSelf && localDensity > newDensity){
					g.SetActive(true);
				}
			}
			
		}
		
	}
	/// <summary>
	/// Creates the element within the parallax volume that will move with the player
	/// </summary>
	/// <returns>The element.</returns>
	/// <param name="volume">Volume.</param>
	protected virtual GameObject CreateElement(ParallaxRegion volume){
		return Instantiate(volume.ChooseElement(), volume.container);
	}
	//////////////////////////
	/// Saving and Loading ///
	//////////////////////////
	public override void LoadFromData(PersistentData data)
	{
		base.LoadFromData(data);
		var pd = (ParallaxData)data;
		maxRange = pd.maxRange;
		innerRadius = pd.innerRadius;
	}

    public override PersistentData GetSaveData()
	{
		var data = new ParallaxData();
		data.maxRange = maxRange;
		data.innerRadius = innerRadius;
		PopulateDefaultSave(data);
		return data;
	}

}

[System.Serializable]
public class ParallaxData : PersistentData
{
    public float maxRange;
	public float innerRadius;
	public float peakDensity;

}
