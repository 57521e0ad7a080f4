/*
 * Shows a module's name, description, stats and up to two build-cost entries, and recolors those
 * costs each frame by whether the player currently holds enough. Setting Module fills the text and
 * toggles the cost slots. Update compares the player's quantities with the costs, using colors
 * from the parent shipyard screen that Awake finds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModuleDetails : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI description;
    public TextMeshProUGUI stats;

    public Image resource1Icon;
    public TextMeshProUGUI resource1Cost;
    public Image resource2Icon;
    public TextMeshProUGUI resource2Cost;

    private ShipModule _module;

    private CanvasFader fader;
    private ShipyardScreen shipyard;

    public ShipModule Module {
        get {
            return _module;
        }
        // A null module leaves the previous text in place; only the stored module changes, which
        // stops Update's coloring.
        set {
            _module = value;
            if (_module != null) {
                nameText.text = _module.moduleName;
                description.text = _module.description;
                stats.text = _module.StatsDescription;

                // Only the first two cost entries have slots, and any further ones are not shown.
                // Unused slots are hidden so a previous module's cost does not linger.
                if (_module.buildCost.Count > 0) {
                    resource1Icon.gameObject.SetActive(true);
                    resource1Cost.gameObject.SetActive(true);
                    resource1Icon.sprite = UIManager.GetCommoditySprite(_module.buildCost[0].commodity);
                    resource1Cost.text = _module.buildCost[0].quantity.ToString();

                    if (_module.buildCost.Count > 1) {
                        resource2Icon.gameObject.SetActive(true);
                        resource2Cost.gameObject.SetActive(true);
                        resource2Icon.sprite = UIManager.GetCommoditySprite(_module.buildCost[1].commodity);
                        resource2Cost.text = _module.buildCost[1].quantity.ToString();
                    } else {
                        resource2Icon.gameObject.SetActive(false);
                        resource2Cost.gameObject.SetActive(false);
                    }
                } else {
                    resource1Icon.gameObject.SetActive(false);
                    resource1Cost.gameObject.SetActive(false);
                    resource2Icon.gameObject.SetActive(false);
                    resource2Cost.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Looked up lazily so that Visible works even if it is set before Awake has run.
    /// </summary>
    private CanvasFader Fader {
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

    private void Awake() {
        shipyard = GetComponentInParent<ShipyardScreen>();
    }

    /// <summary>
    /// Recomputed every frame so the cost colors follow resource changes while the panel is open.
    /// For example, a cost of 5 with 3 held uses the insufficient color until the player holds at
    /// least 5.
    /// </summary>
    private void Update() {
        if (_module == null) {
            return;
        }

        if (_module.buildCost.Count > 0) {
            if (Player.GetResourceQty(_module.buildCost[0].commodity) >= _module.buildCost[0].quantity) {
                resource1Cost.color = shipyard.resourceColor;
            } else {
                resource1Cost.color = shipyard.insufficientResourcecolor;
            }
            if (_module.buildCost.Count > 1) {
                if (Player.GetResourceQty(_module.buildCost[1].commodity) >= _module.buildCost[1].quantity) {
                    resource2Cost.color = shipyard.resourceColor;
                } else {
                    resource2Cost.color = shipyard.insufficientResourcecolor;
                }
            }
        }
    }
}
