/*
 * A persistent star with a visibility modifier that falls linearly from 0.75 at the star to 0 at
 * 2000 units, e.g. 0.375 at 1000; it saves only the default fields.
 */
using System;
using UnityEngine;

public class Star : PersistentObject, IVisibilityModifier {
    public PersistentObject Persistent { get { return this; } }
	public Color mapTint;
	public Light planetLight;

	public const float MAX_VIS_MODIFIER = 0.75f;
    public const float VIS_MODIFIER_RANGE = 2000;

	public float GetModifierAt(float distance)
    {
		return Mathf.Lerp(MAX_VIS_MODIFIER, 0, distance / VIS_MODIFIER_RANGE);
    }


	public override PersistentData GetSaveData()
	{
		var data = new StarData();
		PopulateDefaultSave(data);
		return data;
	}
}

[Serializable]
public class StarData : PersistentData
{

}
