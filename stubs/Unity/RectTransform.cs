// Stands in for UnityEngine.RectTransform: a Transform with anchors, pivot, size and anchored
// position, placed inside its parent's rectangle (the screen's for a top-level UI object).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition { get; set; }

        // In the object's own space, relative to its pivot.
        public Rect rect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                Vector2 ps = p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
                float w = ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float h = ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        // Anchors this object to one edge of its parent, inset from it, with the given size
        // along that edge's axis.
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            Vector2 min = anchorMin, max = anchorMax, sd = sizeDelta, pos = anchoredPosition;
            min[axis] = end ? 1 : 0;
            max[axis] = end ? 1 : 0;
            sd[axis] = size;
            pos[axis] = end ? -inset - size * (1 - pivot[axis]) : inset + size * pivot[axis];
            anchorMin = min; anchorMax = max; sizeDelta = sd; anchoredPosition = pos;
        }
    }
}
