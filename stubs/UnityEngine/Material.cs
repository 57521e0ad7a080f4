// Stand-in for UnityEngine.Material: named shader properties the game sets and reads back.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike a Unity material, this one has no shader behind it. Values sit in dictionaries keyed
    /// by name and read back as set, and nothing here renders.
    /// </summary>
    public class Material : Object
    {
        [SerializeField] Dictionary<string, Color> colors = new Dictionary<string, Color>();
        [SerializeField] Dictionary<string, float> floats = new Dictionary<string, float>();
        [SerializeField] Dictionary<string, Vector3> vectors = new Dictionary<string, Vector3>();
        [SerializeField] Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        [SerializeField] Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

        /// <summary>
        /// Unity's Material(Shader) constructor is absent. Outside this assembly, a material can
        /// only be made as a copy of another.
        /// </summary>
        internal Material()
        {
        }

        // A copy of source's properties (an empty material when source is null).
        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector3>(source.vectors);
            textures = new Dictionary<string, Texture>(source.textures);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        // A property never set reads as (0, 0, 0, 0).
        public Color GetColor(string name)
        {
            Color c;
            return colors.TryGetValue(name, out c) ? c : default(Color);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        // Unity takes a Vector4; the game passes only Vector3 values.
        public void SetVector(int nameID, Vector3 value)
        {
            vectors[Shader.NameOf(nameID)] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return textures.TryGetValue(name, out t) ? t : null;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            textureOffsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return textureOffsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }
    }
}
