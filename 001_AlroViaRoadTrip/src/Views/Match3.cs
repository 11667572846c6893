/*
 * The match-3 view adds to MiniGameBase a moves counter, a target score counter and a list of
 * target panels. SetDisplayed shows or hides each counter, and the Show methods pass values to
 * their panel unanimated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
  public class Match3 : MiniGameBase
  {
    [SerializeField]
    private PanelMiniGame panelMoves;
    [SerializeField]
    private PanelMiniGame panelTargetScore;
    [SerializeField]
    private List<PanelMatch3> targetPanels;

    public List<PanelMatch3> TargetPanels
    {
      get
      {
        return this.targetPanels;
      }
    }

    public void ShowMoves(int numMoves)
    {
      this.panelMoves.ShowCount(numMoves, false);
    }

    public void ShowMinScore(int score)
    {
      this.panelTargetScore.ShowCount(score, false);
    }

    public void SetDisplayed(bool showNumMoves, bool showMinScore)
    {
      this.panelMoves.gameObject.SetActive(showNumMoves);
      this.panelTargetScore.gameObject.SetActive(showMinScore);
    }
  }
}
