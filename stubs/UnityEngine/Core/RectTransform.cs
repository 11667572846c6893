// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with a rectangle. Kept plain:
// anchoredPosition is localPosition x/y (no layout pass moves it); the rect is sizeDelta (plus the parent's
// size times the anchor spread when the anchors are apart) placed around the pivot; offsetMin/offsetMax
// follow Unity's formulas; GetWorldCorners maps the rect through the hierarchy.
namespace UnityEngine
{
    public sealed partial class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        private RectTransform()
        {
        }

        /// <summary>
        /// In Unity, localPosition is the anchor reference point plus anchoredPosition, so the two
        /// differ whenever the anchors are away from the parent's pivot; in this stub they are
        /// always the same. For example, with a parent 200 wide and pivot 0.5, anchors at x 0 and
        /// anchoredPosition.x 0, Unity gives localPosition.x -100, while this stub gives 0.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>Lower left corner relative to the anchors: anchoredPosition - sizeDelta * pivot.</summary>
        public Vector2 offsetMin
        {
            get
            {
                var a = anchoredPosition;
                return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                var current = offsetMin;
                float dx = value.x - current.x, dy = value.y - current.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
                var a = anchoredPosition;
                anchoredPosition = new Vector2(a.x + dx * (1f - m_Pivot.x), a.y + dy * (1f - m_Pivot.y));
            }
        }

        /// <summary>Upper right corner relative to the anchors: anchoredPosition + sizeDelta * (1 - pivot).</summary>
        public Vector2 offsetMax
        {
            get
            {
                var a = anchoredPosition;
                return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                var current = offsetMax;
                float dx = value.x - current.x, dy = value.y - current.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
                var a = anchoredPosition;
                anchoredPosition = new Vector2(a.x + dx * m_Pivot.x, a.y + dy * m_Pivot.y);
            }
        }

        /// <summary>Size of the parent rectangle (zero when the parent is not a RectTransform).</summary>
        private Vector2 ParentSize
        {
            get
            {
                var parentRect = m_Parent as RectTransform;
                if (parentRect == null)
                {
                    return new Vector2(0f, 0f);
                }
                var r = parentRect.rect;
                return new Vector2(r.width, r.height);
            }
        }

        private Vector2 Size
        {
            get
            {
                float spreadX = m_AnchorMax.x - m_AnchorMin.x;
                float spreadY = m_AnchorMax.y - m_AnchorMin.y;
                if (spreadX == 0f && spreadY == 0f)
                {
                    return m_SizeDelta;
                }
                var parentSize = ParentSize;
                return new Vector2(parentSize.x * spreadX + m_SizeDelta.x, parentSize.y * spreadY + m_SizeDelta.y);
            }
        }

        /// <summary>The rectangle in local space: size around the pivot.</summary>
        public Rect rect
        {
            get
            {
                var size = Size;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            var r = rect;
            float x0 = r.x, y0 = r.y, x1 = r.x + r.width, y1 = r.y + r.height;
            fourCornersArray[0] = new Vector3(x0, y0, 0f);
            fourCornersArray[1] = new Vector3(x0, y1, 0f);
            fourCornersArray[2] = new Vector3(x1, y1, 0f);
            fourCornersArray[3] = new Vector3(x1, y0, 0f);
        }

        /// <summary>Corners in world space (bottom left, top left, top right, bottom right).</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        internal override void CopyLocalValuesFrom(Transform source)
        {
            base.CopyLocalValuesFrom(source);
            var rect = source as RectTransform;
            if (rect != null)
            {
                m_AnchorMin = rect.m_AnchorMin;
                m_AnchorMax = rect.m_AnchorMax;
                m_Pivot = rect.m_Pivot;
                m_SizeDelta = rect.m_SizeDelta;
            }
        }
    }
}
