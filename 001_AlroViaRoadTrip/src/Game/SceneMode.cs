namespace AlroVia.RoadTrip.Game
{
    /// <summary>
    /// How the items of a hidden-object level are listed: as words, as silhouettes, or as words
    /// scrambled, with letters missing or with letters sorted.
    /// </summary>
    public enum SceneMode
    {
        Word,
        Silhouette,
        Scramble,
        MissingLetters,
        AlphaSort
    }
}
