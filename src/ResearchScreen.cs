/*
 * Runs the research screen: it shows the player's research points, checks and starts research on a
 * node, advances that research in real time and then grants the tech. Tech buttons call
 * TechSelected, which scrolls the view so the button is fully visible and places the details
 * pop-up beside it. The pop-up's research button calls CanResearch and then Research. Only one
 * node can be in progress at a time.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class ResearchScreen : StationScreen
{
    public TextMeshProUGUI researchPoints;

    public TechButton techButtonPrefab;
    public BranchConnector connectorPrefab;

    public RectTransform container;

    public TechDetailsPopUp techDetails;

    public UnityEngine.UI.ScrollRect scrollRect;

    [HideInInspector]
    public List<TechButton> techButtons = new List<TechButton>();

    public List<TechBranch> branches;

    public AudioSource researchSound;

    public float researchTime = 1.5f; // How long it takes to finish research after starting it

    [ReadOnly]
    public int totalCost;

    private TechNode[,] nodes;
    private BranchConnector[,] connectors;

    private TechButton lastSelected;
    /// <summary>
    /// Starts at -1 so the label is written on the first frame for any non-negative point total.
    /// </summary>
    private int lastValue = -1;
    private int freeRow = 0;

    private TechNode playerResearching = null;

    private void Update()
    {
        if (lastValue != Player.ResearchPoints) {
            researchPoints.text = Player.ResearchPoints.ToString();
            lastValue = Player.ResearchPoints;
        }

        // Update research
        if (playerResearching != null) {
            // Progress grows by the fraction of researchTime elapsed in unscaled time, so with 1.5
            // the node finishes after about 1.5 real seconds.
            playerResearching.researchProgress += Time.unscaledDeltaTime / researchTime;
            if (playerResearching.researchProgress > 1f) {
                TechnologyManager.AddTech(TeamManager.GetTeam(TeamId.PLAYER), playerResearching.technology);
                GameEventManager.Research(playerResearching.technology);
                playerResearching.researchProgress = 0;
                playerResearching = null;

                // Finishing a tech can make other nodes available, so all buttons and the pop-up
                // are refreshed. Focus then returns to lastSelected, which TechSelected sets.
                RefreshButtons();
                techDetails.Refresh();

                lastSelected.Button.Select();
            }
        }
    }

    public override void Open() {
        base.Open();
        RefreshButtons();
        // The scroll reset is deferred to the end of the frame, then stops any motion and puts the
        // content back at its origin.
        StartCoroutine(DelayedSnap());
    }

    /// <summary>
    /// A node is researchable only when it is not yet owned, its prerequisite (if any) is owned,
    /// the player has enough points and no other research is running.
    /// </summary>
    public bool CanResearch(TechNode node) {
        if (TechnologyManager.HasTech(TeamId.PLAYER, node.technology.name)) {
            return false;
        }
        if (node.PreRequisite != null) {
            if (!TechnologyManager.HasTech(TeamId.PLAYER, node.PreRequisite.name)) {
                return false;
            }
        }
        if (Player.ResearchPoints < node.technology.researchPoints) {
            return false;
        }
        if (playerResearching != null) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// This method does not call CanResearch; callers do. Points are spent at once, and Update
    /// completes the research later.
    /// </summary>
    public void Research(TechNode node) {
        playerResearching = node;
        Player.ResearchPoints -= node.technology.researchPoints;
        researchSound.Play();
    }

    private IEnumerator DelayedSnap() {
        yield return new WaitForEndOfFrame();
        scrollRect.StopMovement();
        scrollRect.content.anchoredPosition = new Vector2(0f, 0f);
    }

    public void RefreshButtons() {
        foreach (TechButton button in techButtons) {
            button.Refresh();
        }
    }

    public void TechSelected(TechButton button) {

        // Snap the scroll range so the tech is visible

        lastSelected = button;
        float width = scrollRect.content.rect.width;
        float height = scrollRect.content.rect.height;

        // This is the visible window in content coordinates. For example, with content x at -100
        // and an 800-wide viewport, the window spans 100 to 900. A button at x 50 gives an offset
        // of -50, which moves the content to -50 so the window starts at 50.
        float xmin = -scrollRect.content.anchoredPosition.x;
        float xmax = scrollRect.viewport.rect.width + xmin;
        float ymax = -scrollRect.content.anchoredPosition.y;
        float ymin = ymax - scrollRect.viewport.rect.height;

        Vector2 newAnchoredPos = scrollRect.content.anchoredPosition;

        // Make sure left edge of button is within bounds
        float offset = button.RectTrans.anchoredPosition.x - xmin; // If negative, outside left bounds
        if (offset < 0) {
            newAnchoredPos.x -= offset;
        }

        // Make sure right edge of button is within bounds
        offset = button.RectTrans.anchoredPosition.x + button.RectTrans.rect.width - xmax; // If positive, outside right bounds
        if (offset > 0) {
            newAnchoredPos.x -= offset;
        }

        // Make sure top edge of button is within bounds
        offset = button.RectTrans.anchoredPosition.y - ymax; // If positive, outside top bounds
        if (offset > 0) {
            newAnchoredPos.y -= offset;
        }

        // Make sure bottom edge of button is within bounds
        offset = button.RectTrans.anchoredPosition.y - button.RectTrans.rect.height - ymin; // If negative, outside bottom bounds
        if (offset < 0) {
            newAnchoredPos.y -= offset;
        }

        scrollRect.content.anchoredPosition = newAnchoredPos;

        // Move the details panel near the button
        techDetails.TechNode = button.TechNode;

        float x, y;

        // The pop-up overlaps the button's right side by 5 units, or goes to its left when both
        // would not fit before the content's right edge. Vertically it aligns with the button's
        // top, raised if needed so its bottom stays above ymin.
        if (button.RectTrans.anchoredPosition.x > width - (button.RectTrans.rect.width + techDetails.RectTrans.rect.width)) { // Check if it actually fits in the width
            x = button.RectTrans.anchoredPosition.x - techDetails.RectTrans.rect.width + 5;
        } else {
            x = button.RectTrans.anchoredPosition.x + button.RectTrans.rect.width - 5;
        }

        if (button.RectTrans.anchoredPosition.y - techDetails.RectTrans.rect.height < ymin) {
            y = ymin + techDetails.RectTrans.rect.height;
        } else {
            y = button.RectTrans.anchoredPosition.y;
        }

        techDetails.RectTrans.anchoredPosition = new Vector2(x, y);
    }
}
