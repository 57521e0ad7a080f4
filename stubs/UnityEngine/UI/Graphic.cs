// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (plain engine stand-in: keeps what the game sets).
using System;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [NonSerialized] static Material defaultMaterial;

        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // The assigned material, else the shared default UI material, as in Unity.
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                    return m_Material;
                if (defaultMaterial == null)
                    defaultMaterial = new Material((Material)null) { name = "Default UI Material" };
                return defaultMaterial;
            }
            set { m_Material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
