namespace AlroVia.RoadTrip.MiniGames.Match3
{
    /// <summary>
    /// Kind of grid cell: Normal and Filled cells hold tiles, Filled ones must be cleared, Block
    /// cells hold none and Empty cells are not shown.
    /// </summary>
    public enum GridTileType
    {
        Normal,
        Block,
        Filled,
        Empty
    }
}
