/*
 * One clickable blueprint entry: it shows the blueprint's image and name, makes itself the panel's
 * selection when clicked, and dims itself while the panel reports missing techs or resources.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Button to select a blueprint to build

public class BlueprintSelection : MonoBehaviour
{
    public RawImage image;
    public TextMeshProUGUI label;

    /// <summary>
    /// Filled by the panel before Refresh is called, and excluded from Unity serialization.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<Commodity, int> missingResources;
    [System.NonSerialized]
    public List<Technology> missingTechs;

    private ShipBlueprint _blueprint;
    private BlueprintPanel _blueprintPanel;
    private CanvasGroup canvasGroup;

    public ShipBlueprint Blueprint {
        get {
            return _blueprint;
        }
        set {
            // The value's fields are read before it is stored, so null is not accepted.
            image.texture = value.shipImage;
            label.text = value.bluePrintName;
            _blueprint = value;
        }
    }

    private BlueprintPanel BlueprintPanel {
        get {
            if (_blueprintPanel == null) {
                _blueprintPanel = GetComponentInParent<BlueprintPanel>();
            }
            return _blueprintPanel;
        }
    }

    private void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void OnSelect () {
        BlueprintPanel.Selection = this;
    }

    /// <summary>
    /// Any shortfall dims the entry to 40% opacity; otherwise it is fully opaque.
    /// </summary>
    public void Refresh () {
        if (missingResources.Count > 0) {
            canvasGroup.alpha = 0.4f;
        } else if (missingTechs.Count > 0) {
            canvasGroup.alpha = 0.4f;
        } else {
            canvasGroup.alpha = 1f;
        }
    }
}
