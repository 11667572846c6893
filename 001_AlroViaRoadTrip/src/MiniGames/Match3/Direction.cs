namespace AlroVia.RoadTrip.MiniGames.Match3
{
    /// <summary>
    /// Direction of a swap between two adjacent board tiles; None when the tiles share a cell.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
        None
    }
}
