using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A station or panel button that can pulse to draw the player's attention.
/// </summary>
[RequireComponent(typeof(Button))]
public class UIButton : MonoBehaviour {

	[Tooltip("Shown while the button is in attract mode")]
	public GameObject attractIndicator;

	private Button _button;
	private bool _attract = false;

	public Button Button {
		get {
			if (_button == null) {
				_button = GetComponent<Button> ();
			}
			return _button;
		}
	}

	/// <summary>
	/// Cleared by the screens once the player has followed it (StationScreen.Open).
	/// </summary>
	public bool AttractMode {
		get { return _attract; }
		set {
			_attract = value;
			if (attractIndicator != null) {
				attractIndicator.SetActive (value);
			}
		}
	}
}
