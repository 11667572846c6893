/*
 * Layout asset for the sliding puzzle that exposes grid size (3 or 4 per side), shuffle step
 * count, index display and shuffle timing as read-only values.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.TileSlide
{
    [CreateAssetMenu(
        menuName = "AlroVia.RoadTrip/TileSlide/Layout",
        fileName = "Assets/Resources/MiniGames/TileSlide/tileslide_00"
    )]
    public class TileSlideLayout : MiniGameLayoutBase
    {
        [SerializeField] [Range(3, 4)] private int maxSize;
        [SerializeField] [Range(1, 25)] private int shuffleCount;
        [SerializeField] private bool showIndex;
        [SerializeField] [Range(0f, 1f)] private float shuffleDuration;

        public int MaxSize => maxSize;
        public int ShuffleCount => shuffleCount;
        public bool ShowIndex => showIndex;
        public float ShuffleDuration => shuffleDuration;

        /// <summary>
        /// Accepts row and col from 0 to maxSize - 1; with maxSize 3, (2, 2) passes and (3, 0)
        /// fails.
        /// </summary>
        public bool GetIsInBounds(int row, int col)
        {
            if (col < 0 || col >= maxSize)
            {
                return false;
            }

            if (row < 0 || row >= maxSize)
            {
                return false;
            }

            return true;
        }
    }
}
