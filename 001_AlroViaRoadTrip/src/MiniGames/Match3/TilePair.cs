/*
 * Represents a candidate pairing of two board tiles together with the kind and number of matches
 * it yields; MatchType and NumMatches have public setters and are filled in after construction.
 * Comparer ranks pairs and EqualityComparer lets pairs act as keys.
 */
using System;
using System.Collections.Generic;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    public class TilePair
    {
        public TilePair(BoardTile first, BoardTile second)
        {
            First  = first;
            Second = second;
        }

        public BoardTile First  { get; private set; }
        public BoardTile Second { get; private set; }

        public MatchType MatchType { get; set; }
        public int       NumMatches { get; set; }

        public bool GetIsValid()
        {
            return First != null && Second != null;
        }

        // =====================================================================

        public class EqualityComparer : IEqualityComparer<TilePair>
        {
            public bool Equals(TilePair x, TilePair y)
            {
                // Order-sensitive, so (A, B) and (B, A) differ; a pair whose First is null throws
                // here.
                return x.First.Equals(y.First) && x.Second.Equals(y.Second);
            }

            public int GetHashCode(TilePair obj)
            {
                // TilePair does not override ToString, so this hashes the lowercased type name and
                // every pair gets the same hash, leaving Equals to tell pairs apart.
                return obj.ToString().ToLower().GetHashCode();
            }
        }

        // =====================================================================

        public class Comparer : IComparer<TilePair>
        {
            public int Compare(TilePair x, TilePair y)
            {
                // Covers the same reference and two nulls; past this point, a null pair sorts
                // before any other.
                if (x == y)
                {
                    return 0;
                }

                if (x == null)
                {
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                // A pair whose first tile is a power-up sorts above everything; when both are
                // power-ups, they compare by the rules below.
                if (y.First.IsPowerUp && !x.First.IsPowerUp)
                {
                    return -1;
                }

                if (x.First.IsPowerUp && !y.First.IsPowerUp)
                {
                    return 1;
                }

                // A tie on power-up status falls through to match type and then to NumMatches,
                // ascending: MatchH with 3 against MatchV with 4 ties on type and gives -1.
                int value = CompareMatchType(x.MatchType, y.MatchType);

                if (value != 0)
                {
                    return value;
                }

                return x.NumMatches.CompareTo(y.NumMatches);
            }

            private static int CompareMatchType(MatchType x, MatchType y)
            {
                // Horizontal and vertical matches rank equally; any other two types are ordered by
                // enum value.
                if (x != y)
                {
                    if ((x == MatchType.MatchH && y == MatchType.MatchV) ||
                        (x == MatchType.MatchV && y == MatchType.MatchH))
                    {
                        return 0;
                    }

                    return x.CompareTo(y);
                }

                return 0;
            }
        }
    }
}
