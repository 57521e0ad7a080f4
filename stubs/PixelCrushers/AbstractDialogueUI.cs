// Stand-in for PixelCrushers.DialogueSystem.AbstractDialogueUI: a dialogue UI component that the runner drives.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public abstract class AbstractDialogueUI : MonoBehaviour
    {
        public abstract AbstractUIRoot UIRoot { get; }

        public abstract AbstractDialogueUIControls Dialogue { get; }

        public abstract AbstractUIQTEControls QTEs { get; }

        public abstract AbstractUIAlertControls Alert { get; }

        public virtual void Start()
        {
        }

        // Shows the UI at the start of a conversation, with the subtitles and no responses.
        public virtual void Open()
        {
            if (UIRoot != null)
                UIRoot.Show();
            if (Dialogue != null)
            {
                Dialogue.ShowPanel();
                Dialogue.SetActive(true);
            }
            HideResponses();
        }

        // Hides the UI at the end of a conversation.
        public virtual void Close()
        {
            HideResponses();
            if (Dialogue != null)
                Dialogue.SetActive(false);
            if (UIRoot != null)
                UIRoot.Hide();
        }

        // Shows a line on the NPC or PC subtitle controls, with its continue button.
        public virtual void ShowSubtitle(Subtitle subtitle)
        {
            if (Dialogue == null)
                return;
            AbstractUISubtitleControls controls = subtitle.speakerInfo != null && subtitle.speakerInfo.isPlayer
                ? Dialogue.PCSubtitle : Dialogue.NPCSubtitle;
            if (controls == null)
                return;
            controls.ShowSubtitle(subtitle);
            controls.ShowContinueButton();
        }

        // Offers the player's responses; each button sends OnClick(response) to this object.
        public virtual void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
        {
            HideContinueButtons();
            if (Dialogue == null || Dialogue.ResponseMenu == null)
                return;
            Dialogue.ResponseMenu.ShowResponses(subtitle, responses, transform);
            if (timeout > 0f)
                Dialogue.ResponseMenu.StartTimer(timeout);
        }

        public virtual void HideResponses()
        {
            if (Dialogue != null && Dialogue.ResponseMenu != null)
                Dialogue.ResponseMenu.Hide();
        }

        // The continue button: the runner goes on past the shown line.
        public virtual void OnContinue()
        {
            HideContinueButtons();
            DialogueManager.OnContinue(this);
        }

        // A response button: data is the chosen Response.
        public virtual void OnClick(object data)
        {
            Response response = data as Response;
            if (response == null)
                return;
            HideResponses();
            DialogueManager.OnResponse(this, response);
        }

        void HideContinueButtons()
        {
            if (Dialogue == null)
                return;
            if (Dialogue.NPCSubtitle != null)
                Dialogue.NPCSubtitle.HideContinueButton();
            if (Dialogue.PCSubtitle != null)
                Dialogue.PCSubtitle.HideContinueButton();
        }
    }
}
