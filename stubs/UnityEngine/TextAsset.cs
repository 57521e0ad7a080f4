// Stand-in for UnityEngine.TextAsset (a type the game names in a field only).
namespace UnityEngine
{
    public class TextAsset : Object
    {
    }
}
