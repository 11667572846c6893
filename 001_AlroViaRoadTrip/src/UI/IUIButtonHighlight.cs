namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// An optional component beside a button that lights it while the pointer is over it.
    /// </summary>
    public interface IUIButtonHighlight
    {
        void SetHighlight(bool isHighlighted);
    }
}
