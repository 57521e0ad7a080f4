// Stand-in for UnityEngine.LineRenderer (plain engine stand-in: keeps what the game sets).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only keeps the positions and the start and end colours, and draws nothing, unlike Unity's
    /// LineRenderer, which renders the line.
    /// </summary>
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 1f) };
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public Color endColor
        {
            get { return m_EndColor; }
            set { m_EndColor = value; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        // Sets the first positions; positionCount stays, as in Unity.
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }
    }
}
