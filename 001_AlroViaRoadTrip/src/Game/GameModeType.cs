namespace AlroVia.RoadTrip.Game
{
    /// <summary>
    /// What a game mode loads: a hidden-object scene, or a puzzle (a mini-game in the mode's own
    /// Unity scene, see GameManager.LoadPuzzleGame). None sets up nothing on the map.
    /// </summary>
    public enum GameModeType
    {
        None,
        Scene,
        Puzzle
    }
}
