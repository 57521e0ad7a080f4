/*
 * One node in the research tree: it shows the node's name, cost and branch icon, passes clicks and
 * selection to the research screen, and sets its color and opacity from the node's state.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechButton : MonoBehaviour
{
    public TextMeshProUGUI techName;
    public TextMeshProUGUI techCost;

    public Image buttonImage;
    public Image icon;
    public Image completeIcon;

    private ResearchScreen _researchScreen;

    private Button _button;
    private CanvasGroup _group;
    private RectTransform _rect;

    [ReadOnly]
    public TechNode _node;

    public RectTransform RectTrans {
        get {
            if (_rect == null) {
                _rect = GetComponent<RectTransform>();
            }
            return _rect;
        }
    }

    /// <summary>
    /// Found lazily among the parents and cached, as RectTrans is.
    /// </summary>
    public ResearchScreen ResearchScreen {
        get {
            if (_researchScreen == null) {
                _researchScreen = GetComponentInParent<ResearchScreen>();
            }
            return _researchScreen;
        }
    }

    public Button Button {
        get {
            return _button;
        }
    }

    public TechNode TechNode {
        get {
            return _node;
        }
        set {
            // Assign before Start, since Start calls Refresh, which reads the node.
            _node = value;
            techName.text = _node.technology.techName;
            techCost.text = _node.technology.researchPoints.ToString();
            icon.sprite = _node.branch.icon;
        }
    }

    public Color Color {
        set {
            buttonImage.color = value;
        }
    }

    private void Awake() {
        _button = GetComponent<Button>();
        _group = GetComponent<CanvasGroup>();
    }

    private void Start() {
        Refresh();
    }

    /// <summary>
    /// A click also moves focus to the pop-up's research button when the node can be researched
    /// now. Plain selection only repositions the view and the pop-up.
    /// </summary>
    public void Clicked() {
        ResearchScreen.TechSelected(this);
        if (ResearchScreen.CanResearch(this.TechNode)) {
            ResearchScreen.techDetails.researchButton.Select();
        }
    }

    public void Selected() {
        ResearchScreen.TechSelected(this);
    }

    public void Refresh () {
        if (TechNode.PlayerResearched) {
            completeIcon.gameObject.SetActive(true);
            completeIcon.fillAmount = 1;
            techCost.gameObject.SetActive(false);
            // Researched nodes are tinted halfway toward white at 0.7 opacity. Unavailable nodes
            // are darkened 20% toward black at 0.25, and available ones use the branch color at
            // full opacity.
            Color = Color.Lerp(TechNode.branch.color, Color.white, 0.5f);
            _group.alpha = 0.7f;
        } else {
            // The complete icon is also shown while research has started but not finished.
            if (TechNode.researchProgress == 0) {
                completeIcon.gameObject.SetActive(false);
            } else {
                completeIcon.gameObject.SetActive(true);
            }
            techCost.gameObject.SetActive(true);

            if (TechNode.Available) {
                Color = TechNode.branch.color;
                _group.alpha = 1f;
            } else {
                Color = Color.Lerp(TechNode.branch.color, Color.black, 0.2f);
                _group.alpha = 0.25f;
            }
        }
    }
}
