namespace AlroVia.RoadTrip.MiniGames.Match3
{
    /// <summary>
    /// Kind of match a tile made or carries as a power-up. Declaration order is the strength
    /// order: TilePair.Comparer ranks by it and power-ups in a match fire in ascending order.
    /// </summary>
    public enum MatchType
    {
        None,
        Match3,
        MatchH,
        MatchV,
        MatchAll,
        MatchBomb,
        MatchShock,
        MatchSingle
    }
}
