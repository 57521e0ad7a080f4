// Stand-in for PixelCrushers.DialogueSystem.AbstractUIAlertControls: a dialogue UI's alert message part.
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public abstract class AbstractUIAlertControls
    {
        public abstract bool IsVisible { get; }

        public abstract void SetActive(bool value);

        public abstract void SetMessage(string message, float duration);
    }
}
