/*
 * Continue button for a dialogue UI. Its visibility goes through the attached CanvasFader, showing
 * it also selects it, and a click tells the parent AbstractDialogueUI to continue.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasFader))]
public class DialogueContinueButton : MonoBehaviour
{
    private Button button;

    private CanvasFader fader;

    private AbstractDialogueUI dialogueUI;

    public bool Visible { get { return fader.Visible; } set
    {
        fader.Visible = value;
        if (value) button.Select();
    } }

    void Awake()
    {
        button = GetComponent<Button>();
        fader = GetComponent<CanvasFader>();

        // Searched only once in Awake, so the button must already sit under the dialogue UI.
        dialogueUI = GetComponentInParent<AbstractDialogueUI>();
        if (dialogueUI == null) Debug.LogWarning(this + " expected to be under a DialogueUI");
    }

    public void OnClick()
    {
        dialogueUI.OnContinue();
    }
}
