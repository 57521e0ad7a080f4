/*
 * Draws one entry in the shipyard's list of buildable modules and shows every frame whether the
 * player can afford it. ShipyardScreen creates it, sets Module and then shipyard. A click calls
 * OnSelect, which makes this module the shipyard's build selection.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ModuleSelection : MonoBehaviour {

	public TextMeshProUGUI moduleName;
	public Image icon;
	public TextMeshProUGUI cost1;
	public Image resourceIcon1;
	public TextMeshProUGUI cost2;
	public Image resourceIcon2;

	/// <summary>
	/// Not serialized, because ShipyardScreen assigns it in code right after instantiation.
	/// </summary>
	[System.NonSerialized]
	public ShipyardScreen shipyard;

	private ShipModule module;
	CanvasGroup canvasGroup;

	/// <summary>
	/// Cost slots without a matching build cost entry are hidden, so a module with zero entries
	/// hides all four cost widgets.
	/// </summary>
	public ShipModule Module {
		set {
			module = value;
			moduleName.text = module.moduleName;
			if (module.buildCost.Count > 0) {
				cost1.text = module.buildCost [0].quantity.ToString();
				resourceIcon1.sprite = UIManager.GetCommoditySprite (module.buildCost [0].commodity);
				if (module.buildCost.Count > 1) {
					cost2.text = module.buildCost [1].quantity.ToString ();
					resourceIcon2.sprite = UIManager.GetCommoditySprite (module.buildCost [1].commodity);
				} else {
					cost2.gameObject.SetActive (false);
					resourceIcon2.gameObject.SetActive (false);
				}
			} else {
				cost1.gameObject.SetActive (false);
				resourceIcon1.gameObject.SetActive (false);
				cost2.gameObject.SetActive (false);
				resourceIcon2.gameObject.SetActive (false);
			}
		}
	}

	public void OnSelect() {
		shipyard.BuildSelection = module;
	}

	private void Awake() {
		canvasGroup = GetComponent<CanvasGroup> ();
	}

	/// <summary>
	/// Does nothing until Module is set. Each shown cost uses resourceColor when the stock covers
	/// it and insufficientResourcecolor otherwise. The whole entry is dimmed to alpha 0.33 unless
	/// every cost is covered.
	/// </summary>
	private void Update() {
		if (module == null) {
			return;
		}
		if (module.buildCost.Count > 0) {
			if (Player.GetResourceQty (module.buildCost [0].commodity) >= module.buildCost [0].quantity) {
				cost1.color = shipyard.resourceColor;
			} else {
				cost1.color = shipyard.insufficientResourcecolor;
			}
			if (module.buildCost.Count > 1) {
				if (Player.GetResourceQty (module.buildCost [1].commodity) >= module.buildCost [1].quantity) {
					cost2.color = shipyard.resourceColor;
				} else {
					cost2.color = shipyard.insufficientResourcecolor;
				}
			}
		}
		if (shipyard.PlayerHasBuildResources (module)) {
			canvasGroup.alpha = 1;
		} else {
			canvasGroup.alpha = .33f;
		}
	}

}
