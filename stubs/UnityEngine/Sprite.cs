// Stand-in for UnityEngine.Sprite (plain engine stand-in: keeps what the game sets).
#pragma warning disable 0649 // fields set from data

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;

        public Texture2D texture
        {
            get { return m_Texture; }
        }
    }
}
