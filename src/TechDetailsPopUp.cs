/*
 * Shows details for the tech node chosen on the research screen and offers its research button.
 * Assigning TechNode fills the text, plays the show animation if the pop-up is closed, and calls
 * Refresh. Refresh shows exactly one of the complete label, the prerequisite line or the research
 * button. Research asks the screen to start research. Update then draws the progress bar and
 * restores the button label after a temporary message.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechDetailsPopUp : MonoBehaviour
{
    public TextMeshProUGUI techName;
    public Image icon;
    public Button researchButton;

    public TextMeshProUGUI description;

    public TextMeshProUGUI cost;
    public TextMeshProUGUI prerequisite;
    public TextMeshProUGUI complete;
    public Image progress;
    public Image fill;

    private ResearchScreen researchScreen;
    private TechNode _node;
    private TextMeshProUGUI buttonText;
    private RectTransform _rectTrans;
    private Animator animator;
    /// <summary>
    /// The button's label as set up in the scene, captured in Awake so a temporary message can be
    /// reverted.
    /// </summary>
    private string normalMessage;

    private bool open = false;
    private float messageTimer = 0f;

    public TechNode TechNode {
        get {
            return _node;
        }
        set {
            _node = value;
            techName.text = value.technology.techName;
            icon.sprite = value.branch.icon;
            description.text = value.technology.description;
            // The prerequisite text is rewritten only when one exists; Refresh decides whether it
            // is shown.
            cost.text = "Cost: " + value.technology.researchPoints + " RP";
            researchButton.interactable = true;

            Technology preRequisite = value.PreRequisite;
            if (preRequisite != null) {
                prerequisite.text = "Requires " + preRequisite.techName;
            }

            // open stops SHOW from being triggered again while the pop-up is already up.
            if (!open) {
                open = true;
                animator.SetTrigger("SHOW");
            }
            if (researchButton.gameObject.activeSelf) {
                researchButton.Select();
            }
            Refresh();
        }
    }

    public RectTransform RectTrans {
        get {
            if (_rectTrans == null) {
                _rectTrans = GetComponent<RectTransform>();
            }
            return _rectTrans;
        }
    }

    private void Awake() {
        animator = GetComponent<Animator>();
        researchScreen = GetComponentInParent<ResearchScreen>();
        buttonText = researchButton.GetComponentInChildren<TextMeshProUGUI>();
        normalMessage = buttonText.text;
    }

    private void Update() {
        if (messageTimer > 0) {
            messageTimer -= Time.unscaledDeltaTime;
            if (messageTimer < 0) {
                buttonText.text = normalMessage;
                messageTimer = 0;
            }
        }

        // The bar is switched on only while research is partly done; Refresh and Research hide it
        // again.
        if (TechNode != null && TechNode.researchProgress > 0) {
            if (TechNode.researchProgress < 1) {
                progress.gameObject.SetActive(true);
                fill.fillAmount = TechNode.researchProgress;
            }
        }
    }

    public void Refresh () {
        if (TechNode.PlayerResearched) {
            complete.gameObject.SetActive(true);
            prerequisite.gameObject.SetActive(false);
            researchButton.gameObject.SetActive(false);
            progress.gameObject.SetActive(false);
        } else if (TechNode.Available) {
            complete.gameObject.SetActive(false);
            prerequisite.gameObject.SetActive(false);
            researchButton.gameObject.SetActive(true);
            progress.gameObject.SetActive(false);
        } else {
            complete.gameObject.SetActive(false);
            prerequisite.gameObject.SetActive(true);
            researchButton.gameObject.SetActive(false);
            progress.gameObject.SetActive(false);
        }
    }

    public void Close () {
        if (open) {
            animator.SetTrigger("HIDE");
            open = false;
        }
    }

    private void CloseComplete () {
        
    }

    /// <summary>
    /// Resetting open here means the first assignment after re-enabling plays SHOW again.
    /// </summary>
    private void OnDisable() {
        open = false;
    }

    public void Research () {
        // A shortfall swaps the button label for 1.25 seconds and plays an error sound.
        // CanResearch then fails for the same reason, so nothing starts.
        if (Player.ResearchPoints < TechNode.technology.researchPoints) {
            buttonText.text = "Insufficient RP";
            messageTimer = 1.25f;
            SoundManager.PlayUI(UISound.ERROR);
        }
        if (researchScreen.CanResearch(this.TechNode)) {
            researchScreen.Research(this.TechNode);
            // The button is hidden and the bar reset to empty; Update shows the bar again once
            // progress rises above zero.
            researchButton.gameObject.SetActive(false);
            progress.gameObject.SetActive(false);
            fill.fillAmount = 0;
        }
    }
}
