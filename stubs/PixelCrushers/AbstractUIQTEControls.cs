// Stand-in for PixelCrushers.DialogueSystem.AbstractUIQTEControls: a dialogue UI's quick-time event part (the game has none).
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public abstract class AbstractUIQTEControls
    {
    }
}
