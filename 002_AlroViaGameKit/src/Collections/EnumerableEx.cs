/*
 * Provides a lazy random shuffle for any sequence, driven by the caller's Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVia.GameKit.Collections
{
    public static class EnumerableEx
    {
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, System.Random rng)
        {
            var elements = source.ToList();
            for (var i = elements.Count - 1; i >= 0; --i)
            {
                // Picks from the not-yet-yielded slots 0..i and yields that item. The last unused
                // item then moves into the freed slot, so each item comes out once.
                var swapIndex = rng.Next(i + 1);
                yield return elements[swapIndex];
                elements[swapIndex] = elements[i];
            }
        }
    }
}
