using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;
using static AlroVia.RoadTrip.MiniGames.Solitaire.SolitaireLayout;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Solitaire view showing remaining cards, optional time limit and optional minimum score.
    /// </summary>
    public class Solitaire : MiniGameBase
    {
        [SerializeField]
        private PanelSolitaireTime panelSolitaireTime;

        [SerializeField]
        private PanelSolitaireMinScore panelSolitaireMinScore;

        [SerializeField]
        private PanelMiniGame panelRemain;

        [SerializeField]
        private UIButtonContainer undoButtonContainer;

        public UIButton UndoButton => undoButtonContainer.Button;

        /// <summary>
        /// Shows how many challenge cards remain unsolved.
        /// </summary>
        /// <param name="count">The number.</param>
        /// <param name="animate">If set to <c>true</c> animate.</param>
        public void ShowRemain(int count, bool animate = false)
        {
            panelRemain.ShowCount(count, animate);
        }

        /// <summary>
        /// Shows the time as MM:SS when the time panel is active.
        /// </summary>
        /// <param name="min">The minutes.</param>
        /// <param name="sec">The seconds.</param>
        public void ShowTime(int min, int sec)
        {
            // Skips the update when the time panel is hidden because the goal has no time limit.
            if(panelSolitaireTime.isActiveAndEnabled)
            panelSolitaireTime.ShowTime(min, sec);
        }

        /// <summary>
        /// Sets up the panels, and displays the GoalFlag specific panels and information.
        /// </summary>
        public void Setup(GoalFlag goal, int minScore, float time)
        {
            // Time to solve challenge?
            panelSolitaireTime.gameObject.SetActive(goal.HasFlag(GoalFlag.WithinTime));
            panelSolitaireMinScore.gameObject.SetActive(goal.HasFlag(GoalFlag.MinScore));

            // Minutes are capped at 59 to fit MM:SS. Example: 4000s gives 59:40, since seconds
            // still come from the remainder.
            int min = (int)Mathf.Min(59, (time / 60f));
            int sec = (int)(time % 60f);

            panelSolitaireTime.ShowTime(min, sec);
            panelSolitaireMinScore.ShowMinScore(minScore);
        }
    }
}
