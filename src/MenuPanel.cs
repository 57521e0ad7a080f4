using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game menu with the controls help; the game pauses while it is open.
/// </summary>
public class MenuPanel : MonoBehaviour
{
    public Button closeButton;

    private GameManager.GameContext previousContext;
    private bool open = false;

    public void Show()
    {
        // A second Show while open keeps the context saved by the first.
        if (!open)
        {
            previousContext = GameManager.Context;
            GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
            open = true;
        }
        gameObject.SetActive(true);
        SoundManager.PlayUI(UISound.PANEL_OPEN);
        if (closeButton != null)
        {
            closeButton.Select();
        }
    }

    /// <summary>
    /// The close button's action: hides the menu and returns to the context it was opened from.
    /// </summary>
    public void Close()
    {
        if (!open)
        {
            return;
        }
        open = false;
        gameObject.SetActive(false);
        GameManager.Context = previousContext;
    }
}
