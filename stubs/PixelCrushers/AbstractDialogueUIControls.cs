// Stand-in for PixelCrushers.DialogueSystem.AbstractDialogueUIControls: the subtitle and response menu parts of a dialogue UI.
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public abstract class AbstractDialogueUIControls
    {
        public abstract AbstractUISubtitleControls NPCSubtitle { get; }

        public abstract AbstractUISubtitleControls PCSubtitle { get; }

        public abstract AbstractUIResponseMenuControls ResponseMenu { get; }

        // Shows the panel behind the controls when the UI opens.
        public virtual void ShowPanel()
        {
        }

        public virtual void SetActive(bool value)
        {
            if (NPCSubtitle != null)
                NPCSubtitle.SetActive(value);
            if (PCSubtitle != null)
                PCSubtitle.SetActive(value);
            if (ResponseMenu != null)
                ResponseMenu.SetActive(value);
        }
    }
}
