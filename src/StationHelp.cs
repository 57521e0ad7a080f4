/*
 * Shows a crew member's help message in a fading panel, with an optional continue button.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

public class StationHelp : MonoBehaviour {

	public Image crewImage;
	public TextMeshProUGUI crewNameText;
	public TextMeshProUGUI helpText;
	public Button continueButton;

	CanvasFader _fader;

	CanvasFader Fader {
		get { 
			if (_fader == null) {
				_fader = GetComponent<CanvasFader>();
			}
			return _fader;
		}
	}

	/// <summary>
	/// Old listeners are removed first so earlier callbacks do not fire again. With onContinue, the
	/// caller's action runs and then ContinueClicked hides the panel. Without it, the button is
	/// hidden and the panel stays open until Hide is called.
	/// </summary>
	public void ShowHelp(string content, Sprite crewSprite, string crewName, UnityAction onContinue = null) {
		Fader.Visible = true;
		helpText.text = content;
		crewImage.sprite = crewSprite;
		crewNameText.text = crewName;
		continueButton.onClick.RemoveAllListeners ();
		if (onContinue != null) {
			continueButton.onClick.AddListener (onContinue);
			continueButton.onClick.AddListener (ContinueClicked);
			continueButton.gameObject.SetActive (true);
		} else {
			continueButton.gameObject.SetActive (false);
		}
	}

	public void Hide() {
		Fader.Visible = false;
	}

	void ContinueClicked () {
		continueButton.gameObject.SetActive (false);
		Hide ();
	}
}
