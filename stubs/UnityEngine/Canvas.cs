// Stand-in for UnityEngine.Canvas (plain engine stand-in: a screen-space overlay canvas).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        // No Canvas above it: its RectTransform spans the screen.
        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    if (t.GetComponent<Canvas>() != null)
                        return false;
                }
                return true;
            }
        }
    }
}
