// Stand-in for the Unity engine: LineRenderer (a list of positions) and EdgeCollider2D (a list of points).
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Component
    {
        Vector3[] m_Positions = { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public void SetPositions(Vector3[] positions) { Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length)); }
    }

    public sealed class EdgeCollider2D : Behaviour
    {
        Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        // Unity keeps at least two points: a shorter array is refused.
        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { if (value != null && value.Length >= 2) m_Points = (Vector2[])value.Clone(); }
        }
    }
}
