namespace AlroVia.RoadTrip.MiniGames.Match3
{
    /// <summary>
    /// Lock laid over a board tile by the layout; every lock other than Chains uses the fence
    /// prefab.
    /// </summary>
    public enum LockType
    {
        None,
        Chains,
        Fence
    }
}
