/*
 * Base for station panels: Open plays the SHOW trigger and a sound, and Close plays HIDE.
 */
using UnityEngine;

public class StationScreen : MonoBehaviour {

	[Tooltip("The display name of this station area")]
	public string areaName;
	public UIButton navButton;

	private Animator animator;

	private void Awake() {
		animator = GetComponent<Animator> ();
	}

	/// <summary>
	/// Activating first also runs Awake on the first open, so the animator is cached before
	/// SetTrigger.
	/// </summary>
	public virtual void Open() {
		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
		}
		animator.SetTrigger ("SHOW");
		navButton.AttractMode = false;
		navButton.Button.Select();
		SoundManager.PlayUI (UISound.PANEL_OPEN);
	}

	public virtual void Close() {
		animator.SetTrigger ("HIDE");
		navButton.Button.interactable = true;
	}

	public void CloseComplete() {
	}
}
