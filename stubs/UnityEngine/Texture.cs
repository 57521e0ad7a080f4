// Stand-in for UnityEngine.Texture, Texture2D and TextureWrapMode: a texture keeps its pixels in an array.
using System;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat }

    public class Texture : Object
    {
        [SerializeField] TextureWrapMode m_WrapMode;

        public TextureWrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }
    }

    public class Texture2D : Texture
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;
        [SerializeField] internal Color[] m_Pixels = new Color[0];

        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        // Outside the texture: ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
                return;
            m_Pixels[y * m_Width + x] = color;
        }

        // Row by row from the bottom left, as in Unity; the array must cover the texture.
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture");
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        // Uploads to the GPU in Unity; nothing to do here.
        public void Apply()
        {
        }
    }
}
