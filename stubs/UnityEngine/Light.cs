// Stand-in for UnityEngine.Light (plain engine stand-in: keeps what the game sets).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] float m_Range = 10f;

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }

        public float range
        {
            get { return m_Range; }
        }
    }
}
