// Stand-in for UnityEngine.UI's GridLayoutGroup: at each frame's end places the active children in cells, rows from the top left.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1
        }

        private static readonly HashSet<GridLayoutGroup> s_Enabled = new HashSet<GridLayoutGroup>(ReferenceEqualityComparer.Instance);
        private static bool s_Hooked;

        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Hooked)
            {
                s_Hooked = true;
                // This stub re-arranges every enabled grid at every frame end, while Unity lays
                // out only when the layout is marked for rebuild.
                Engine.EndOfFrame += ArrangeAll;
                Engine.Resetting += s_Enabled.Clear;
            }
            s_Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            base.OnDisable();
        }

        private static void ArrangeAll()
        {
            foreach (GridLayoutGroup grid in new List<GridLayoutGroup>(s_Enabled))
            {
                if (grid == null)
                {
                    s_Enabled.Remove(grid);
                }
                else if (grid.IsActive())
                {
                    grid.Arrange();
                }
            }
        }

        private void Arrange()
        {
            RectTransform self = transform as RectTransform;
            if (self == null)
            {
                return;
            }
            List<RectTransform> children = new List<RectTransform>();
            for (int i = 0; i < self.childCount; i++)
            {
                RectTransform child = self.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeInHierarchy)
                {
                    children.Add(child);
                }
            }
            if (children.Count == 0)
            {
                return;
            }
            Rect area = self.rect;
            // Unity's grid also applies spacing, padding and child alignment, but this stub has
            // none of them, so the flexible count is the floor of the width over the cell width: a
            // width of 350 with 100-wide cells gives 3 columns.
            int columns = ColumnCount(children.Count, area.width);
            float left = area.xMin;
            float top = area.yMax;
            for (int i = 0; i < children.Count; i++)
            {
                RectTransform child = children[i];
                int col = i % columns;
                int row = i / columns;
                child.sizeDelta = m_CellSize;
                Vector2 pivot = child.pivot;
                float x = left + col * m_CellSize.x + m_CellSize.x * pivot.x;
                float y = top - row * m_CellSize.y - m_CellSize.y * (1f - pivot.y);
                // Unity also sets each child's anchors to the top-left corner; this stub leaves
                // the anchors as they are.
                child.anchoredPosition = new Vector2(x, y);
            }
        }

        private int ColumnCount(int childCount, float width)
        {
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                return Mathf.Max(1, m_ConstraintCount);
            }
            return Mathf.Max(1, Mathf.FloorToInt((width + 0.001f) / m_CellSize.x));
        }
    }
}
