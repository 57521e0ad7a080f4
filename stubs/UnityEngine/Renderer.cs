// Stand-in for UnityEngine.Renderer (plain engine stand-in: keeps what the game sets).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [NonSerialized] bool materialInstanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                materialInstanced = false;
            }
        }

        // This renderer's own copy of its material, made on first use, as in Unity.
        public Material material
        {
            get
            {
                if (!materialInstanced)
                {
                    m_Material = new Material(m_Material);
                    materialInstanced = true;
                }
                return m_Material;
            }
        }
    }
}
