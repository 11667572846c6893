/*
 * Hands out shared Unity yield instructions, so coroutines reuse one object per kind of wait
 * instead of creating a new one each time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.GameKit.Misc
{
    public static class YieldHelpers
    {
        private class FloatComparer : IEqualityComparer<float>
        {
            bool IEqualityComparer<float>.Equals(float x, float y)
            {
                return x == y;
            }

            int IEqualityComparer<float>.GetHashCode(float obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Cache of WaitForSeconds per duration. Entries are never removed, so each distinct float
        /// value adds one entry.
        /// </summary>
        private static readonly Dictionary<float, WaitForSeconds> timeInterval =
            new Dictionary<float, WaitForSeconds>(100, new FloatComparer());

        private static readonly WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
        private static readonly WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();

        public static WaitForEndOfFrame EndOfFrame
        {
            get { return endOfFrame; }
        }

        public static WaitForFixedUpdate FixedUpdate
        {
            get { return fixedUpdate; }
        }

        /// <summary>
        /// Keys compare by exact float equality, so 0.5f and 0.5000001f get separate objects. The
        /// first call for a duration creates and stores the object; later calls return that same
        /// instance.
        /// </summary>
        public static WaitForSeconds Get(float seconds)
        {
            if (!timeInterval.TryGetValue(seconds, out var wfs))
            {
                timeInterval.Add(seconds, wfs = new WaitForSeconds(seconds));
            }

            return wfs;
        }
    }
}
