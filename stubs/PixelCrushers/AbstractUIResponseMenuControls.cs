// Stand-in for PixelCrushers.DialogueSystem.AbstractUIResponseMenuControls: the player's response menu of a dialogue UI.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public abstract class AbstractUIResponseMenuControls
    {
        // Shows the line being answered next to the responses; may be null.
        public abstract AbstractUISubtitleControls SubtitleReminder { get; }

        public abstract void SetActive(bool value);

        public abstract void StartTimer(float timeout);

        protected abstract void ClearResponseButtons();

        // Builds one button per response; a button sends OnClick(response) to target.
        protected abstract void SetResponseButtons(Response[] responses, Transform target);

        public virtual void ShowResponses(Subtitle subtitle, Response[] responses, Transform target)
        {
            if (subtitle != null && SubtitleReminder != null)
                SubtitleReminder.ShowSubtitle(subtitle);
            ClearResponseButtons();
            SetResponseButtons(responses, target);
            SetActive(true);
        }

        public virtual void Hide()
        {
            SetActive(false);
            ClearResponseButtons();
        }
    }
}
