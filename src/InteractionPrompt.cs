using TMPro;
using UnityEngine;

/// <summary>
/// The prompt for the interactable nearest the player: a title and an action line, shown while
/// something has focus.
/// </summary>
public class InteractionPrompt : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI actionText;

    private Interactable _focus;

    /// <summary>
    /// Setting null hides the prompt; the new focus sets its text right after.
    /// </summary>
    public Interactable Focus
    {
        get { return _focus; }
        set
        {
            _focus = value;
            gameObject.SetActive(value != null);
        }
    }

    public void SetText(string title, string action)
    {
        titleText.text = title;
        actionText.text = action;
    }
}
