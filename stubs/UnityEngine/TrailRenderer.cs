// Stand-in for UnityEngine.TrailRenderer (plain engine stand-in: keeps what the game sets).
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        [SerializeField] float m_Time = 5f;

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        // Drops the trail's points; nothing is drawn here.
        public void Clear()
        {
        }
    }
}
