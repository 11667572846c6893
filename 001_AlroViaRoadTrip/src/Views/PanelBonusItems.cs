/*
 * Shows the bonus items found as a label and a filled icon. If the label has a
 * LocalizationParamsManager, the text comes from the X_OF_Y translation with X and Y filled in;
 * otherwise it is a plain "n / m". The icon stays visible only when every bonus item has been
 * found, and it can be animated.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
  public class PanelBonusItems : Panel
  {
    /// <summary>
    /// Holds the latest animation so OnDestroy can kill it if it is still running when the panel
    /// goes away.
    /// </summary>
    private Sequence sequence;
    [SerializeField]
    private TextMeshProUGUI bonusItemsLabel;
    [SerializeField]
    private Image bonusItemFilled;
    [SerializeField]
    [Range(0f, 1f)]
    protected float updateDuration;

    private void OnDestroy()
    {
      if (!(this.sequence?.active ?? false))
        return;
      this.sequence.Kill();
    }

    public void ShowBonusItems(int bonusItemsCount, int maxBonusItems, bool animate = false)
    {
      var localizationParamsManager = bonusItemsLabel.GetComponent<LocalizationParamsManager>();
      if (localizationParamsManager != null)
      {
        localizationParamsManager.SetParameterValue("X", bonusItemsCount.ToString());
        localizationParamsManager.SetParameterValue("Y", maxBonusItems.ToString());
        bonusItemsLabel.text = LocalizationManager.GetTranslation("X_OF_Y", true, 0, true, true, bonusItemsLabel.gameObject);
      }
      else
        bonusItemsLabel.text = string.Format("{0:0} / {1:0}", bonusItemsCount, maxBonusItems);
      // The icon pops from zero scale. With 2 of 3 found it then fades out and is hidden; with 3
      // of 3 it stays. Either way its colour is reset to white at the end, so the next pop starts
      // opaque.
      if (animate)
      {
        this.bonusItemFilled.gameObject.SetActive(true);
        this.bonusItemFilled.rectTransform.localScale = Vector3.zero;
        this.sequence = DOTween.Sequence();
        this.sequence.Append(this.bonusItemFilled.rectTransform.DOScale(1f, this.updateDuration));
        if (bonusItemsCount < maxBonusItems)
          this.sequence.Append(this.bonusItemFilled.DOFade(0.0f, this.updateDuration));
        this.sequence.OnComplete(() =>
        {
          this.bonusItemFilled.gameObject.SetActive(bonusItemsCount == maxBonusItems);
          this.bonusItemFilled.color = Color.white;
        });
      }
      else
        this.bonusItemFilled.gameObject.SetActive(bonusItemsCount == maxBonusItems);
    }
  }
}
