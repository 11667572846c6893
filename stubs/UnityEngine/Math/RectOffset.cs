// Stand-in for UnityEngine.RectOffset (Unity engine): padding/margin edges in whole pixels,
// as used by layout groups (padding.vertical = top + bottom).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public int vertical => top + bottom;

        public override string ToString()
        {
            return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
        }
    }
}
