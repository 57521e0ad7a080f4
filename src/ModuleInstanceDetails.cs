/*
 * Shows the name, stats and build costs of one module already on the ship, and lets the player
 * recycle it. Setting Module fills the labels. Recycle passes that module to the ShipyardScreen
 * found among the parents in Awake. Visible fades the panel through a CanvasFader that is looked
 * up on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ModuleInstanceDetails : MonoBehaviour {

	public TextMeshProUGUI nameText;
	public TextMeshProUGUI stats;
	public Image resource1Icon;
	public TextMeshProUGUI resource1Cost;
	public Image resource2Icon;
	public TextMeshProUGUI resource2Cost;
	public Button recycleButton;

	private ShipModule _module;

	private CanvasFader fader;

	private ShipyardScreen shipyard;

	/// <summary>
	/// Only the first two build cost entries are shown, and each slot without an entry hides its
	/// icon and text. A null value stores null and leaves the labels as they were.
	/// </summary>
	public ShipModule Module {
		get { return _module; }
		set {
			_module = value;
			if (_module != null) {
				nameText.text = _module.moduleName;
				stats.text = _module.StatsDescription;
				if (_module.buildCost.Count > 0) {
					resource1Icon.gameObject.SetActive(true);
					resource1Cost.gameObject.SetActive(true);
					resource1Icon.sprite = UIManager.GetCommoditySprite (_module.buildCost [0].commodity);
					resource1Cost.text = _module.buildCost [0].quantity.ToString ();
					if (_module.buildCost.Count > 1 ) {
						resource2Icon.gameObject.SetActive(true);
						resource2Cost.gameObject.SetActive(true);
						resource2Icon.sprite = UIManager.GetCommoditySprite (_module.buildCost [1].commodity);
						resource2Cost.text = _module.buildCost [1].quantity.ToString ();
					} else {
						resource2Icon.gameObject.SetActive(false);
						resource2Cost.gameObject.SetActive(false);
					}
				} else {
					resource1Icon.gameObject.SetActive(false);
					resource1Cost.gameObject.SetActive(false);
					resource2Icon.gameObject.SetActive (false);
					resource2Cost.gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Fetched with GetComponent on first use and cached after that.
	/// </summary>
	CanvasFader Fader {
		get { 
			if (fader == null) {
				fader = GetComponent<CanvasFader>();
			}
			return fader;
		}
	}

	public bool Visible {
		set { 
			Fader.Visible = value;
		}
	}

	public void Recycle() {
		shipyard.RecycleModule (Module);
	}

	private void Awake() {
		shipyard = GetComponentInParent<ShipyardScreen> ();
	}
}
