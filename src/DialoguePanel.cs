/*
 * Dialogue System panel that opens as a modal window and closes in three steps. Open runs its body
 * once per opening: it saves the game context, sets MODAL_DIALOG, plays the show animation and
 * backdrop, and hides the continue button. Close hands control to ConversationManager. ClosePanel
 * starts the hide animation and allows the next Open. CloseComplete deactivates the panel and
 * restores the saved context.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

public class DialoguePanel : AbstractDialogueUI
{
    public TextMeshProUGUI dialogueTitle;
    
    public UnityUIRoot uiRoot;

    public DialogueUIControls uiControls;
    public AlertControls alertControls = new AlertControls();

    public CanvasFader backFader;

    public AudioClip openSound;

    public AudioClip continueSound;
    public AudioClip closeSound;

    private GameManager.GameContext previousContext;

    /// <summary>
    /// Guards Open so repeated calls before ClosePanel neither replay the animation nor overwrite
    /// previousContext.
    /// </summary>
    [System.NonSerialized]
    private bool panelOpen = false;

    private Animator animator;

    private CanvasGroup canvasGroup;

    public RectTransform resourceContainer;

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
        // The panel stays hidden until Open activates it; its components are cached before it
        // deactivates.
        gameObject.SetActive(false);
    }

    public override void OnClick(object data)
    {
        base.OnClick(data);
    }

    public override void Open()
    {
        base.Open();
        if (!panelOpen)
        {
            canvasGroup.alpha = 1;
            gameObject.SetActive(true);

            previousContext = GameManager.Context;
            GameManager.Context = GameManager.GameContext.MODAL_DIALOG;

            SoundManager.PlayUI(UISound.OPEN_SURVEY);
            animator.SetTrigger("SHOW");
            backFader.Visible = true;

            // Zeroes the continue button's alpha so it fades in from nothing when it is later
            // shown.
            uiControls.npcSubtitles.continueButton.GetComponent<CanvasFader>().Alpha = 0;
            panelOpen = true;
        }
    }

    /// <summary>
    /// Hands closing to ConversationManager instead of hiding here; ClosePanel does the hiding.
    /// </summary>
    public override void Close()
    {
        ConversationManager.ConversationComplete();
    }

    public void ClosePanel()
    {
        animator.SetTrigger("HIDE");
        SoundManager.PlayUI(UISound.CLOSE_SURVEY);
        backFader.Visible = false;

        // Cleared here rather than in CloseComplete, so an Open during the hide animation runs the
        // full opening again.
        panelOpen = false;
    }

    public void CloseComplete()
    {
        gameObject.SetActive(false);
        GameManager.Context = previousContext;
    }

    public override void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
    {
        base.ShowResponses(subtitle, responses, timeout);
    }
}
