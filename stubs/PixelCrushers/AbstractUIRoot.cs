// Stand-in for PixelCrushers.DialogueSystem.AbstractUIRoot: shows and hides a dialogue UI's root.
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public abstract class AbstractUIRoot
    {
        public abstract void Show();

        public abstract void Hide();
    }
}
