namespace AlroVia.RoadTrip.Controllers {

    /// <summary>
    /// The answer to a yes/no dialog.
    /// </summary>
    public enum DialogResult {
        Yes,
        No
    }
}
