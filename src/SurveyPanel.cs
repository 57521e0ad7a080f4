using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialogue UI of a planet survey: the anomaly's picture, its dialogue and the resources it
/// gives. The game pauses while it is open; closing it runs OnSurveyClose.
/// </summary>
public class SurveyPanel : AbstractDialogueUI
{
    public UnityUIRoot uiRoot;

    public DialogueUIControls uiControls;
    public AlertControls alertControls = new AlertControls();

    public CanvasFader backFader;

    public Image anomalyImage;

    public RectTransform resourceContainer;

    /// <summary>
    /// Run once when the survey dialogue ends; set by the planet being surveyed.
    /// </summary>
    [NonSerialized]
    public Action OnSurveyClose;

    private GameManager.GameContext previousContext;

    [NonSerialized]
    private bool panelOpen = false;

    private Animator animator;

    private CanvasGroup canvasGroup;

    public override AbstractUIAlertControls Alert
    {
        get
        {
            return alertControls;
        }
    }

    public override AbstractDialogueUIControls Dialogue
    {
        get
        {
            return uiControls;
        }
    }

    public override AbstractUIQTEControls QTEs
    {
        get
        {
            return null;
        }
    }

    public override AbstractUIRoot UIRoot
    {
        get
        {
            return uiRoot;
        }
    }

    public override void Start()
    {
        base.Start();

        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        // Hidden until a survey opens it.
        if (!panelOpen)
        {
            gameObject.SetActive(false);
        }
    }

    public override void Open()
    {
        base.Open();
        // Repeated Opens during one survey keep the context saved by the first.
        if (!panelOpen)
        {
            gameObject.SetActive(true);
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
            }

            previousContext = GameManager.Context;
            GameManager.Context = GameManager.GameContext.MODAL_DIALOG;

            SoundManager.PlayUI(UISound.OPEN_SURVEY);
            if (animator != null)
            {
                animator.SetTrigger("SHOW");
            }
            if (backFader != null)
            {
                backFader.Visible = true;
            }
            panelOpen = true;
        }
    }

    public override void Close()
    {
        if (!panelOpen)
        {
            return;
        }
        panelOpen = false;
        SoundManager.PlayUI(UISound.CLOSE_SURVEY);
        if (backFader != null)
        {
            backFader.Visible = false;
        }

        // Cleared before it runs, so a callback from an earlier survey never runs twice.
        Action onClose = OnSurveyClose;
        OnSurveyClose = null;
        if (onClose != null)
        {
            onClose();
        }

        if (animator != null)
        {
            animator.SetTrigger("HIDE");
        }
        else
        {
            CloseComplete();
        }
    }

    /// <summary>
    /// Meant to be called at the end of the HIDE animation; it restores the context saved in Open.
    /// </summary>
    public void CloseComplete()
    {
        gameObject.SetActive(false);
        GameManager.Context = previousContext;
    }
}
