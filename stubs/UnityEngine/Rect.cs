// Stand-in for the Unity engine: Rect and Bounds.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        float m_X, m_Y, m_Width, m_Height;

        public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public static Rect zero { get { return new Rect(0, 0, 0, 0); } }

        public float x { get { return m_X; } set { m_X = value; } }
        public float y { get { return m_Y; } set { m_Y = value; } }
        public float width { get { return m_Width; } set { m_Width = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public Vector2 position { get { return new Vector2(m_X, m_Y); } set { m_X = value.x; m_Y = value.y; } }
        public Vector2 size { get { return new Vector2(m_Width, m_Height); } set { m_Width = value.x; m_Height = value.y; } }
        public Vector2 center { get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); } }
        public Vector2 min { get { return new Vector2(xMin, yMin); } }
        public Vector2 max { get { return new Vector2(xMax, yMax); } }
        /// <summary>
        /// Math.Min and Math.Max put the edges of a rect with negative width or height in sorted
        /// order. Unity's xMin and xMax return x and x + width as they are, so Contains and
        /// Overlaps here accept inverted rects that Unity's versions without allowInverse reject.
        /// </summary>
        public float xMin { get { return Math.Min(m_X, m_X + m_Width); } }
        public float xMax { get { return Math.Max(m_X, m_X + m_Width); } }
        public float yMin { get { return Math.Min(m_Y, m_Y + m_Height); } }
        public float yMax { get { return Math.Max(m_Y, m_Y + m_Height); } }

        public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
        public bool Contains(Vector3 p) { return Contains((Vector2)p); }
        public bool Overlaps(Rect o) { return o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax; }

        public static bool operator ==(Rect a, Rect b) { return a.m_X == b.m_X && a.m_Y == b.m_Y && a.m_Width == b.m_Width && a.m_Height == b.m_Height; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }
        public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
        public override int GetHashCode() { return m_X.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_Y.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1); }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height);
        }
    }

    [Serializable]
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }
}
