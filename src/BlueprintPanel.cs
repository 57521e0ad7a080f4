/*
 * Lists every ship blueprint as a selectable entry, describes the chosen one with any techs and
 * resources the player still lacks, and passes a buildable choice to the parent shipyard. Open
 * creates the entries once. On every opening it recomputes each entry's missing techs and
 * resources, then clears the selection. An entry's OnSelect writes into Selection, whose setter
 * rewrites the description and enables the build button only when nothing is missing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlueprintPanel : MonoBehaviour
{
    public RectTransform container;
    public BlueprintSelection blueprintPrefab;

    public TextMeshProUGUI description;

    public UIButton buildButton;

    public Color buildableColor;
    public Color unbuildableColor;

    [TextArea(2, 6)]
    public string defaultDescription;

    private BlueprintSelection _selection;
    private ShipyardScreen _shipyard;
    private Animator _animator;

    /// <summary>
    /// Set by LoadBlueprints, so entries are instantiated only on the first Open; later opens only
    /// refresh them.
    /// </summary>
    private bool loaded = false;

    /// <summary>
    /// The setter is the one place that updates the description text, its color and the build
    /// button, so entries and Open assign through it.
    /// </summary>
    public BlueprintSelection Selection {
        get {
            return _selection;
        }
        set {
            _selection = value;
            if (CanBuildSelection(_selection)) {
                description.color = buildableColor;
                buildButton.Button.interactable = true;
            } else {
                // A null selection disables the button but keeps the normal color, because it
                // shows the default description rather than a blocked blueprint.
                if (_selection == null) {
                    description.color = buildableColor;
                } else {
                    description.color = unbuildableColor;
                }
                buildButton.Button.interactable = false;
            }

            if (_selection != null) {
                description.text = _selection.Blueprint.bluePrintName;
                description.text += "\n" + _selection.Blueprint.description;

                // Both lists are filled by RefreshBlueprints. Each section is added only when it
                // is non-empty, so a buildable blueprint shows just its name and description.
                if (_selection.missingTechs.Count > 0) {
                    description.text += "\nTechs needed: ";
                    foreach (Technology tech in _selection.missingTechs) {
                        description.text += tech.techName + " ";
                    }
                }
                if (_selection.missingResources.Count > 0) {
                    description.text += "\nResources needed: ";
                    foreach (KeyValuePair<Commodity, int> pair in _selection.missingResources) {
                        description.text += pair.Key + ": " + pair.Value + " ";
                    }
                }
            } else {
                description.text = defaultDescription;
            }
        }
    }

    private Animator Animator {
        get {
            if (_animator == null) {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    private ShipyardScreen Shipyard {
        get {
            if (_shipyard == null) {
                _shipyard = GetComponentInParent<ShipyardScreen>();
            }
            return _shipyard;
        }
    }

    /// <summary>
    /// Buildable means there is a selection with no missing resource and no missing tech.
    /// </summary>
    private bool CanBuildSelection (BlueprintSelection selection) {
        if (selection == null) {
            return false;
        }
        if (selection.missingResources.Count > 0) {
            return false;
        }
        if (selection.missingTechs.Count > 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Subtracts the summed build cost of every module from the player's totals, then reports each
    /// commodity that went negative as a positive shortfall. For example, with 10 held and three
    /// modules costing 4 each, the total ends at -2 and the result maps that commodity to 2.
    /// </summary>
    private Dictionary<Commodity, int> GetMissingResources (ShipBlueprint blueprint) {
        Dictionary<Commodity, int> missingResources = new Dictionary<Commodity, int>();
        Dictionary<Commodity, int> totalResources = Shipyard.GetPlayerTotalResources();

        foreach (ModuleData data in blueprint.moduleData) {
            ShipModule module = Shipbuilder.GetPrefab(data.prefabName);
            foreach (CommodityQuantity cost in module.buildCost) {
                totalResources[cost.commodity] -= cost.quantity;
            }
        }

        foreach (KeyValuePair<Commodity, int> pair in totalResources) {
            if (pair.Value < 0) {
                missingResources[pair.Key] = -pair.Value;
            }
        }
        return missingResources;
    }

    /// <summary>
    /// Collects the listed required techs the player lacks, without duplicates, plus at most one
    /// hull-size tech chosen by module count.
    /// </summary>
    private List<Technology> GetMissingTechs(ShipBlueprint blueprint) {
        List<Technology> missingTechs = new List<Technology>();
        // The listed requirements, like the hull-size techs below, are looked up by asset name.
        if (blueprint.techRequirements != null) {
            foreach (Technology tech in blueprint.techRequirements) {
                if (!Player.PlayerHasTech(tech.name)) {
                    if (!missingTechs.Contains(tech)) {
                        missingTechs.Add(tech);
                    }
                }
            }
        }

        // The checks run from the largest size down, so only the highest threshold exceeded
        // applies. For example, 30 modules fails the checks for over 45 and over 36, then matches
        // over 28 and requires HULL_SIZE_6. Blueprints with 8 or fewer modules need no hull tech.
        if (blueprint.moduleData.Count > 45) {
            Technology tech = TechnologyManager.GetTech("HULL_SIZE_8");
            if (!Player.PlayerHasTech(tech.name)) {
                missingTechs.Add(tech);
            }
        } else if (blueprint.moduleData.Count > 36) {
            Technology tech = TechnologyManager.GetTech("HULL_SIZE_7");
            if (!Player.PlayerHasTech(tech.name)) {
                missingTechs.Add(tech);
            }
        } else if (blueprint.moduleData.Count > 28) {
            Technology tech = TechnologyManager.GetTech("HULL_SIZE_6");
            if (!Player.PlayerHasTech(tech.name)) {
                missingTechs.Add(tech);
            }
        } else if (blueprint.moduleData.Count > 21) {
            Technology tech = TechnologyManager.GetTech("HULL_SIZE_5");
            if (!Player.PlayerHasTech(tech.name)) {
                missingTechs.Add(tech);
            }
        } else if (blueprint.moduleData.Count > 16) {
            Technology tech = TechnologyManager.GetTech("HULL_SIZE_4");
            if (!Player.PlayerHasTech(tech.name)) {
                missingTechs.Add(tech);
            }
        } else if (blueprint.moduleData.Count > 12) {
            Technology tech = TechnologyManager.GetTech("HULL_SIZE_3");
            if (!Player.PlayerHasTech(tech.name)) {
                missingTechs.Add(tech);
            }
        } else if (blueprint.moduleData.Count > 8) {
            Technology tech = TechnologyManager.GetTech("HULL_SIZE_2");
            if (!Player.PlayerHasTech(tech.name)) {
                missingTechs.Add(tech);
            }
        }

        return missingTechs;
    }

    /// <summary>
    /// Re-enables the panel if an earlier close deactivated it, then plays the show animation.
    /// </summary>
    public void Open() {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        Animator.SetTrigger("SHOW");
        if (!loaded) {
            LoadBlueprints();
        }
        // Runs on every open because the player's techs and resources may have changed since the
        // panel last showed.
        RefreshBlueprints();
        Selection = null;
        SoundManager.PlayUI(UISound.PANEL_OPEN);
    }

    /// <summary>
    /// Only starts the hide animation; the object stays active until CloseComplete runs.
    /// </summary>
    public void Close() {
        Animator.SetTrigger("HIDE");
    }

    private void CloseComplete() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only a null selection is rejected here; buildability is enforced through the button's
    /// interactable state, which Selection sets.
    /// </summary>
    public void BuildBlueprint() {
        if (Selection != null) {
            Shipyard.BuildBlueprint(Selection.Blueprint);
            GameEventManager.BuildBlueprint(Selection.Blueprint);
            SoundManager.PlayUI(UISound.MODULE_BUILD);
            Close();
        }
    }

    private void LoadBlueprints() {
        // Children are removed back to front and detached before Destroy. Destroy takes effect
        // only at the end of the frame, and RefreshBlueprints walks the container's children
        // within the same frame.
        for (int i = container.childCount - 1; i >= 0; i--) {
            Transform child = container.GetChild(i);
            child.parent = null;
            Destroy(child.gameObject);
        }

        foreach (ShipBlueprint blueprint in Shipbuilder.Blueprints) {
            BlueprintSelection selection = Instantiate(blueprintPrefab);
            selection.transform.SetParent(container, false);
            selection.Blueprint = blueprint;
        }
        loaded = true;
    }

    /// <summary>
    /// Both missing lists are set on every entry before its Refresh, which reads them and needs
    /// them non-null. Children without a BlueprintSelection are skipped with a warning.
    /// </summary>
    private void RefreshBlueprints() {
        foreach (Transform child in container) {
            BlueprintSelection selection = child.GetComponent<BlueprintSelection>();
            if (selection == null) {
                Debug.LogWarning("Child expected to have BlueprintSelection");
                continue;
            }
            selection.missingTechs = GetMissingTechs(selection.Blueprint);
            selection.missingResources = GetMissingResources(selection.Blueprint);
            selection.Refresh();
        }
    }
}
