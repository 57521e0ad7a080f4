// Stand-in for PixelCrushers.DialogueSystem.AbstractUISubtitleControls: where a dialogue UI shows one speaker's lines.
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public abstract class AbstractUISubtitleControls
    {
        public abstract bool HasText { get; }

        public abstract void SetActive(bool value);

        public abstract void SetSubtitle(Subtitle subtitle);

        public abstract void ClearSubtitle();

        public abstract void ShowContinueButton();

        public abstract void HideContinueButton();

        public virtual void ShowSubtitle(Subtitle subtitle)
        {
            SetSubtitle(subtitle);
            SetActive(true);
        }
    }
}
