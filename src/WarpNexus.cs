/*
 * A persistent warp gate that grows its activated visual while active and shrinks it otherwise,
 * pulls a nearby player ship toward its centre, and starts a warp transition when the ship is
 * close enough and a destination is set. BeginJump can also be called directly, as the navigator
 * does; it hands the origin and destination to the transition and marks the gate traversed. Its
 * flags and destination are copied into and out of WarpNexusData for saving.
 */
using UnityEngine;
using Newtonsoft.Json;


public class WarpNexus : PersistentObject {
	public bool used = false;
	public bool active = true;
	public float attractRadius = 30;
	public float triggerRadius = 5;
	public float attractForce = 1;
	public SuperCoordinates destination;
	public bool traversed = false;
	public bool showLine = false;
    public bool isNavigator;
	public Transform activatedTransform;
    public WarpTransition transitionPrefab;
    private NexusNavigator _nexusNavigator;

    public bool DestinationSet {
        get {
            var dist = SuperCoordinates.Distance(SuperCoordinates, destination);
            // A destination less than 100 from the gate's own coordinates, as measured by
            // SuperCoordinates.Distance, counts as not set.
            if(dist < 100){
                return false;
            }
            return true;
        }
    }

	protected override void Start()
	{
		base.Start();
		_nexusNavigator = GetComponent<NexusNavigator>();
        if (activatedTransform == null)
        {
			activatedTransform = transform;
        }
	}

	protected override void Update()
	{
		base.Update();
		if (!active)
		{
			// Lerping by deltaTime each frame eases the scale exponentially, closing about 1.6% of
			// the remaining gap per frame at 60 fps.
			activatedTransform.localScale = Vector3.Lerp(activatedTransform.localScale, Vector3.zero, Time.deltaTime);
            return;
		}
        activatedTransform.localScale = Vector3.Lerp(activatedTransform.localScale, Vector3.one, Time.deltaTime);
        if (Player.PlayerShip == null) return;
        // Pull and trigger are suspended while GameManager.Transition is non-null.
        if (GameManager.Transition != null) return;
        float playerDistance = Vector3.Distance(Position, Player.PlayerPosition);
        if (playerDistance < attractRadius)
        {
            // VelocityChange ignores mass and adds attractForce units/s every frame without
            // deltaTime, so the pull grows with frame rate.
            Vector3 attractDir = (Position - Player.PlayerPosition).normalized * attractForce;
            Player.PlayerShip.Rigid.AddForce(attractDir, ForceMode.VelocityChange);
        }
		if(playerDistance < triggerRadius && DestinationSet)
		{
            BeginJump();
		}
	}

	public void Activate()
	{
		active = true;
	}

    public void BeginJump()
    {
        Debug.Log("Start: " + SuperCoordinates+ " End: " + destination);
        var transition = GameManager.StartTransition(transitionPrefab) as WarpTransition;
        transition.origin = SuperCoordinates;
        transition.destination = destination;
        traversed = true;
		
    }
	public override void LoadFromData(PersistentData data)
	{
		base.LoadFromData(data);
		var nexusData = (WarpNexusData)data;
		used = nexusData.used;
		active = nexusData.active;
		destination = new SuperCoordinates(nexusData.destination);
		traversed = nexusData.traversed;
		showLine = nexusData.showLine;
        isNavigator = nexusData.isNavigator;
	}

	public override PersistentData GetSaveData()
	{
		var data = new WarpNexusData();
		PopulateDefaultSave(data);
		data.used = used;
		data.active = active;
		data.destination = new SuperCoordinates(destination);
		data.traversed = traversed;
		data.showLine = showLine;
        data.isNavigator = isNavigator;
		return data;
	}
}

[System.Serializable]
public class WarpNexusData : PersistentData
{
	public bool used;
	public bool active;
	public SuperCoordinates destination;
	public bool traversed;
	public bool showLine;
    public bool isNavigator;
}
