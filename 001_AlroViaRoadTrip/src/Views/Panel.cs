/*
 * Gives a panel move-in and move-out tweens, both built by UIPanel's CreateMove from the panel's
 * current anchored position.
 */
using DG.Tweening;
using AlroVia.RoadTrip.UI;

namespace AlroVia.RoadTrip.Views
{
  public class Panel : UIPanel
  {
    public Tweener DoMoveIn()
    {
      return this.CreateMove(this.RectTransform.anchoredPosition3D, UIAnimator.AnimationType.In);
    }

    public Tweener DoMoveOut()
    {
      return this.CreateMove(this.RectTransform.anchoredPosition3D, UIAnimator.AnimationType.Out);
    }
  }
}
