/*
 * Shows the arrows on a directional bomb for the directions its match type clears. Setup first
 * hides all four arrows. It then turns on left and right for a horizontal match, up and down for a
 * vertical one, or all four for MatchAll. An arrow stays on only where the neighbouring cell is
 * inside the grid bounds.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    public class DirectionalBomb : MonoBehaviour
    {
        [SerializeField] private GameObject left;
        [SerializeField] private GameObject right;
        [SerializeField] private GameObject up;
        [SerializeField] private GameObject down;

        public void Setup(Grid grid, MatchType matchType, int row, int col)
        {
            // Resetting all four arrows first means a reused bomb, or a match type outside the
            // three cases, ends up with no arrows showing.
            left.SetActive(false);
            right.SetActive(false);
            up.SetActive(false);
            down.SetActive(false);

            switch (matchType)
            {
                case MatchType.MatchH:
                    SetupHorizontal(grid, row, col);
                    break;

                case MatchType.MatchV:
                    SetupVertical(grid, row, col);
                    break;

                case MatchType.MatchAll:
                    SetupHorizontal(grid, row, col);
                    SetupVertical(grid, row, col);
                    break;
            }
        }

        private void SetupHorizontal(Grid grid, int row, int col)
        {
            left.SetActive(GetCanShowArrow(grid, row, col-1));
            right.SetActive(GetCanShowArrow(grid, row, col+1));
        }

        private void SetupVertical(Grid grid, int row, int col)
        {
            // Up checks row+1 and down checks row-1, so a higher row number counts as further up
            // the board.
            up.SetActive(GetCanShowArrow(grid, row+1, col));
            down.SetActive(GetCanShowArrow(grid, row-1, col));
        }

        private bool GetCanShowArrow(Grid grid, int row, int col)
        {
            return grid.GetIsInsideGridBounds(row, col);
        }
    }
}
