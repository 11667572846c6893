namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    /// <summary>
    /// Kinds of tile set. TileSets indexes its array by these values, so they run from 0 with no
    /// gaps.
    /// </summary>
    public enum TileSetType
    {
        Circle,
        Bamboo,
        Number,
        Wind,
        Dragon,
        Flower,
        Season
    }
}
