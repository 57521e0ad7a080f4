// Stand-in for UnityEngine.UI.ScrollRect (plain engine stand-in: keeps what the game sets).
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        // Nothing scrolls by inertia here.
        public void StopMovement()
        {
        }
    }
}
