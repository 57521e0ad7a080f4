// Stand-in for PixelCrushers.DialogueSystem.Usable: a component the selection delegates name; the game calls nothing on it.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class Usable : MonoBehaviour
    {
    }
}
