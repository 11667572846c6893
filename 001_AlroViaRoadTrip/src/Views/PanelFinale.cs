/*
 * Shows a count as a whole percentage, so 3 of 4 reads "75%", or as a plain "count / total".
 */
namespace AlroVia.RoadTrip.Views
{
  public class PanelFinale : PanelMiniGame
  {
    public void ShowCorrect(int count, int total)
    {
      var correctPercent = (float) count / total * 100f;
      countLabel.text = string.Format("{0:N0}%", correctPercent);
    }

    public void ShowQuestions(int count, int total)
    {
      countLabel.text = string.Format("{0} / {1}", count, total);
    }
  }
}
