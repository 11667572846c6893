namespace AlroVia.RoadTrip.Game
{
    /// <summary>
    /// What a game mode loads: a hidden-object scene, or (any other value) the mode's own Unity scene.
    /// </summary>
    public enum GameModeType
    {
        None,
        Scene
    }
}
