/*
 * Delegate type taking a Usable, declared in the PixelCrushers.DialogueSystem namespace.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem
{
    public delegate void DeselectedUsableObjectDelegate(Usable usable);
}
