/*
 * A parallax volume that also counts against visibility in proportion to its local density and
 * gives colours by horizontal distance from its centre, registering itself as a colour source on
 * Start; its save data writes maxRange after the default fields.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

public class Nebula : ParallaxVolume, IVisibilityModifier, IColorSource, IComponent {
	
    public float visibilityPenalty = 3;
    public Color mapTint;
    public Gradient farColorGradient;
    public Gradient nearColorGradient;

	protected override void Start()
    {
		base.Start();
		EnvironmentManager.RegisterColorSource(this);
    }
    public PersistentObject Persistent { get { return this; } }
    public GameObject GameObject { get { if (this == null) { return null; } return gameObject; } }

    public float GetModifierAt(float distance)
    {
		// With the default penalty of 3, full density gives -3 and zero density gives 0.
		return -visibilityPenalty*GetLocalDensityAtDistance(distance);
	}

	public Color GetColorAt(Vector3 position)
    {
		// Points below the plane (negative y) use the far gradient and others the near one; both
		// are sampled at the flattened distance divided by maxRange, clamped to 0..1.
		float depth = position.y;
		position.y = 0;
		float distance = Vector3.Distance(Position, position);
        if (depth < 0)
        {
			return farColorGradient.Evaluate(Mathf.Clamp(distance / maxRange, 0,1));
        } else
        {
			return nearColorGradient.Evaluate(Mathf.Clamp(distance / maxRange, 0, 1));
		}
        
    }
    
    /////////////////////
    /// Saving/Loading///
    /////////////////////

    public override PersistentData GetSaveData()
    {
        var data = new NebulaData();
        PopulateDefaultSave(data);
        data.maxRange = maxRange;
        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);
        NebulaData nebulaData = (NebulaData)data;
        maxRange = nebulaData.maxRange;

    }
}

[Serializable]
public class NebulaData : ParallaxData
{
    

}
