/*
 * Default transition flags: controls stay enabled and the camera stays free unless a subclass
 * overrides them.
 */
using UnityEngine;

public class GameTransition : MonoBehaviour
{
	public virtual bool BlocksControls
	{
		get { return false; }
	}

	public virtual bool ControlsCamera
	{
		get { return false; }
	}
}
