// Stand-in for UnityEngine's Rect (no engine here): position and size with Unity's min/max setters.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Lacks Unity's Contains, Overlaps, position, size and equality operators.
    /// </summary>
    public struct Rect
    {
        float m_x, m_y, m_width, m_height;
        public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_width = width; m_height = height; }
        public Rect(Rect source) : this(source.m_x, source.m_y, source.m_width, source.m_height) { }

        public float x { get { return m_x; } set { m_x = value; } }
        public float y { get { return m_y; } set { m_y = value; } }
        public float width { get { return m_width; } set { m_width = value; } }
        public float height { get { return m_height; } set { m_height = value; } }
        // Setting a min keeps the max where it was; setting a max keeps the min.
        public float xMin { get { return m_x; } set { float max = xMax; m_x = value; m_width = max - value; } }
        public float yMin { get { return m_y; } set { float max = yMax; m_y = value; m_height = max - value; } }
        public float xMax { get { return m_x + m_width; } set { m_width = value - m_x; } }
        public float yMax { get { return m_y + m_height; } set { m_height = value - m_y; } }
        public Vector2 center
        {
            get { return new Vector2(m_x + m_width / 2f, m_y + m_height / 2f); }
            set { m_x = value.x - m_width / 2f; m_y = value.y - m_height / 2f; }
        }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_width, m_height); }
    }
}
