using UnityEngine.UI;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// The game's button; it behaves as a plain Button.
    /// </summary>
    public class UIButton : Button
    {
    }
}
