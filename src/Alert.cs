/*
 * Shows a modal message box. ShowAlert fills in the title and text, saves the game context,
 * switches it to MODAL_DIALOG, and plays the show animation over a dimmed backdrop. Close only
 * starts the hide animation and the backdrop fade. CloseComplete must follow to deactivate the
 * object and restore the saved context.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Alert : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI text;

    public CanvasFader backFader;

    private CanvasGroup canvasGroup;

    private Animator animator;

    public Button closeButton;

    private GameManager.GameContext previousContext;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        // Starts hidden until ShowAlert activates it.
        gameObject.SetActive(false);
    }

    public void ShowAlert(string message, string title = "Attention")
    {
        titleText.text = title;
        text.text = message;

        // Saves the context so CloseComplete can restore it once the hide animation finishes; an
        // alert still open keeps the context it saved first.
        if (!gameObject.activeSelf)
            previousContext = GameManager.Context;
        canvasGroup.alpha = 1;
        gameObject.SetActive(true);
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;

        SoundManager.PlayUI(UISound.OPEN_SURVEY);
        animator.SetTrigger("SHOW");
        backFader.Visible = true;

        // Gives the close button selection focus so it can be activated without a pointer.
        closeButton.Select();
    }

    public void Close()
    {
        Debug.Log("Closing menu");
        animator.SetTrigger("HIDE");
        SoundManager.PlayUI(UISound.CLOSE_SURVEY);
        backFader.Visible = false;
    }

    public void CloseComplete()
    {
        gameObject.SetActive(false);
        GameManager.Context = previousContext;
    }
}
