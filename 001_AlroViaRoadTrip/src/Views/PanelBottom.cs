/*
 * A Panel subclass that adds nothing to Panel.
 */
namespace AlroVia.RoadTrip.Views
{
  public class PanelBottom : Panel
  {
  }
}
