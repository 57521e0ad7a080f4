using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title menu shown before a campaign starts; its New Game button starts one.
/// </summary>
public class StartMenu : MonoBehaviour
{
    public SectorStart sectorStart;
    public Button newGameButton;

    public void Show()
    {
        GameManager.Context = GameManager.GameContext.START_MENU;
        gameObject.SetActive(true);
        if (newGameButton != null)
        {
            newGameButton.Select();
        }
    }

    /// <summary>
    /// The New Game button's action.
    /// </summary>
    public void NewGame()
    {
        gameObject.SetActive(false);
        GameManager.Context = GameManager.GameContext.IN_GAME;
        if (sectorStart == null)
        {
            sectorStart = FindObjectOfType<SectorStart>();
        }
        sectorStart.NewGame();
    }
}
