// Stand-in for UnityEngine.UI.LayoutGroup, HorizontalOrVerticalLayoutGroup, VerticalLayoutGroup and
// GridLayoutGroup (Unity UI): their settings are kept for the game to read and copy; they do not
// move children (layout is presentation here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset groupPadding = new RectOffset();
        [SerializeField] private TextAnchor groupChildAlignment = TextAnchor.UpperLeft;

        protected LayoutGroup()
        {
            RectTransformRequirement.Apply(this);
        }

        public RectOffset padding
        {
            get { return groupPadding; }
            set { groupPadding = value; }
        }

        public TextAnchor childAlignment
        {
            get { return groupChildAlignment; }
            set { groupChildAlignment = value; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float groupSpacing;

        public float spacing
        {
            get { return groupSpacing; }
            set { groupSpacing = value; }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Unity also has UpperRight, LowerLeft and LowerRight; this stub has only UpperLeft.
        /// </summary>
        public enum Corner
        {
            UpperLeft
        }

        /// <summary>
        /// Unity also has Vertical.
        /// </summary>
        public enum Axis
        {
            Horizontal
        }

        /// <summary>
        /// Unity also has FixedColumnCount and FixedRowCount.
        /// </summary>
        public enum Constraint
        {
            Flexible
        }

        [SerializeField] private Corner gridStartCorner = Corner.UpperLeft;
        [SerializeField] private Axis gridStartAxis = Axis.Horizontal;
        [SerializeField] private Vector2 gridCellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 gridSpacing = Vector2.zero;
        [SerializeField] private Constraint gridConstraint = Constraint.Flexible;

        public Corner startCorner
        {
            get { return gridStartCorner; }
            set { gridStartCorner = value; }
        }

        public Axis startAxis
        {
            get { return gridStartAxis; }
            set { gridStartAxis = value; }
        }

        public Vector2 cellSize
        {
            get { return gridCellSize; }
            set { gridCellSize = value; }
        }

        public Vector2 spacing
        {
            get { return gridSpacing; }
            set { gridSpacing = value; }
        }

        public Constraint constraint
        {
            get { return gridConstraint; }
            set { gridConstraint = value; }
        }
    }
}
